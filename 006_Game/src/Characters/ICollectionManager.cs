using System.Collections;

namespace Game.Scripts
{
    /// <summary>
    /// A component that holds the entries a scrolling collection shows, one item per entry.
    /// </summary>
    public interface ICollectionManager
    {
        ICollection Entries { get; }
    }
}
