namespace Game.Scripts
{
    /// <summary>
    /// The game's play bot and its debugging hooks.
    /// </summary>
    public static class Bot
    {
        /// <summary>
        /// Follows the level on top, whose tiles the bot plays.
        /// </summary>
        public static class TilesDebugging
        {
            public static Level TopLevel { get; private set; }

            public static void OnTopLevelUpdated(Level level)
            {
                TopLevel = level;
            }
        }
    }
}
