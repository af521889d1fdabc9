using System;

namespace Game.Levels
{
    /// <summary>
    /// Tells the event hub's listeners whether new post-progress levels are waiting to be fetched.
    /// </summary>
    public class HasNewLevelEventArgs : EventArgs
    {
        public bool hasNewPostProgress;
    }
}
