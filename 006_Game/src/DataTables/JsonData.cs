namespace Game.DataTables
{
    /// <summary>
    /// The names of the JSON data the game loads.
    /// </summary>
    public static class JsonData
    {
        /// <summary>
        /// The tables of levels, post-progress unlock patterns and reward pools.
        /// </summary>
        public static class Tables
        {
            public const string Levels = "levels";
            public const string PostProgressUnlocks = "post-progress-unlocks";
            public const string RewardPool = "reward-pools";
        }
    }
}
