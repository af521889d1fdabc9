namespace Game.DataTables
{
    /// <summary>
    /// The names of the queries the data tables answer, by the tables they read.
    /// </summary>
    public static class Tables
    {
        public static class GameEventTables
        {
            public static class Queries
            {
                /// <summary>The post-progress levels, by their LevelID.</summary>
                public const string GetPostProgressLevels = nameof(GetPostProgressLevels);

                /// <summary>The post-progress reward pools, by their ID.</summary>
                public const string GetPostProgressRewardPools = nameof(GetPostProgressRewardPools);
            }
        }
    }
}
