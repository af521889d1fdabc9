namespace Game.Leaderboard
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Object = System.Object;

    /// <summary>
    /// Stores the cached leaderboards by their id.
    /// </summary>
    public class LeaderboardSaveData
    {
        /// <summary>
        /// Gets the leaderboards and their List of data
        /// </summary>
        [JsonProperty]
        public Dictionary<string, LeaderboardData> LeaderboardsById { get; } = new Dictionary<string, LeaderboardData>();

        /// <summary>
        /// The empty constructor for new user.
        /// </summary>
        public LeaderboardSaveData()
        {
        }
    }
}
