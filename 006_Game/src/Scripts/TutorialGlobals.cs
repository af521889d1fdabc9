namespace Game.Scripts
{
    /// <summary>
    /// Names the tutorials share.
    /// </summary>
    public static class TutorialGlobals
    {
        /// <summary>
        /// The signals the board sends to a running tutorial.
        /// </summary>
        public enum Signals
        {
            TimedPowerupCollected
        }
    }
}
