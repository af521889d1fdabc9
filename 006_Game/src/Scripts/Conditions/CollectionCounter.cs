using System;
using Ixtarex.Engine;

namespace Game.Scripts.Conditions
{
    /// <summary>
    /// Counts what is collected of a collectable, for the level goals listening to it.
    /// </summary>
    public class CollectionCounter : Component
    {
        /// <summary>
        /// Raised with the counted tag and the change of its count.
        /// </summary>
        public event Action<string, int> ValueChanged;

        /// <summary>
        /// Raised with the tag when a collected item starts on its way to the goal, and when it
        /// gets there.
        /// </summary>
        public event Action<string> TileConditionStarted;
        public event Action<string> TileConditionFulfilled;

        /// <summary>
        /// Counts a change of the tag's count.
        /// </summary>
        public void Count(string tag, int difference)
        {
            ValueChanged?.Invoke(tag, difference);
        }

        public void RaiseTileConditionStarted(string tag) => TileConditionStarted?.Invoke(tag);

        public void RaiseTileConditionFulfilled(string tag) => TileConditionFulfilled?.Invoke(tag);
    }
}
