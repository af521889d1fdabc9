/*
 * Pairs a description with a store price as a read-only value; both are set once, through the
 * constructor.
 */
using System.Runtime.CompilerServices;
using Game.Store;

namespace UserInterface
{
    public class NarrativeButton
    {
        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public Price Price
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NarrativeButton(string description, Price price)
        {
            // Neither argument is checked for null; a null is stored as is.
            Description = description;
            Price = price;
        }
    }
}
