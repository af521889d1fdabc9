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

        public LevelLineChangeEventArgs(LevelType levelType, LevelLine levelLine)
        {
            LevelType = levelType;
            LevelLine = levelLine;
        }
    }
}
