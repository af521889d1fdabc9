using System.Collections.Generic;
using Game.Components;

namespace Game.LevelEnd
{
    /// <summary>
    /// Keeps the events sent to the in-game dispenser, and finds the dispenser of the level.
    /// </summary>
    public class InGameDispenserManager
    {
        public static InGameDispenserManager Instance { get; } = new InGameDispenserManager();

        /// <summary>
        /// The dispenser of the running level.
        /// </summary>
        public static SharedDispenser Shared { get; } = new SharedDispenser();

        /// <summary>
        /// The events sent, oldest first.
        /// </summary>
        public List<InGameDispenserAndContainer> DispenserEvents { get; } = new List<InGameDispenserAndContainer>();

        public void UpdateDispenserEvents(InGameDispenserAndContainer dispenserEvent)
        {
            DispenserEvents.Add(dispenserEvent);
        }

        public class SharedDispenser
        {
            /// <summary>
            /// The world's in-game dispenser; null when it has none.
            /// </summary>
            public InGameDispenser Instance => Find.First<InGameDispenser>();
        }
    }
}
