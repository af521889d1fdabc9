using System;

namespace Game.Levels
{
    /// <summary>
    /// Carries a level type and a LevelLine, fixed at construction.
    /// </summary>
    public class LevelLineChangeEventArgs : EventArgs
    {
        public LevelType LevelType { get; }
        public LevelLine LevelLine { get; }

        /// <summary>
        /// The line before the change, when the change names it.
        /// </summary>
        public LevelLine BeforeLevelLine { get; init; }

        public LevelLineChangeEventArgs(LevelType levelType, LevelLine levelLine)
        {
            LevelType = levelType;
            LevelLine = levelLine;
        }
    }
}
