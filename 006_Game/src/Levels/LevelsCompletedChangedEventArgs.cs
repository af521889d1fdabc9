using System;

namespace Game.Levels
{
    /// <summary>
    /// The count of main levels completed was set: the count before and the new one.
    /// </summary>
    public class LevelsCompletedChangedEventArgs : EventArgs
    {
        public int LevelsCompletedBefore { get; set; }
        public int LevelsCompleted { get; set; }
    }
}
