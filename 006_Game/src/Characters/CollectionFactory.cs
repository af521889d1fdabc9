using System.Linq;
using Game.Components;

namespace Game.Characters
{
    /// <summary>
    /// Makes the collections the character selector browses.
    /// </summary>
    public class CollectionFactory
    {
        public static CollectionFactory Instance { get; } = new CollectionFactory();

        /// <summary>
        /// A collection with no entries yet; objects are wrapped into it afterwards.
        /// </summary>
        public Collection CreateCollection(Collection.Settings settings) => new Collection(settings, Enumerable.Empty<string>());
    }
}
