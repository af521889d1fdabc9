namespace Game.Leaderboard
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;

    /// <summary>
    /// Stores data representing one user on the leaderboard, along with some unique user properties.
    /// </summary>
    public class UserData
    {
        /// <summary>
        /// Gets the id assigned to the user.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; private set; }

        /// <summary>
        /// Gets or sets the rank of the user in the leaderboard.
        /// </summary>
        [JsonProperty("rank")]
        public int Rank { set; get; }

        /// <summary>
        /// Gets the avatar id assigned to the user.
        /// </summary>
        [JsonProperty("avatar")]
        public string AvatarId { get; private set; }

        /// <summary>
        /// Gets display name.
        /// </summary>
        [JsonProperty("display_name")]
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets or sets the score.
        /// </summary>
        [JsonProperty("score")]
        public int Score { set; get; }
    }

    /// <summary>
    /// Json encoding and decoding class which represents the data structure which contains the leaderboard data .
    /// </summary>
    public class LeaderboardData
    {
        /// <summary>
        /// Gets the client data.
        /// </summary>
        [JsonProperty]
        public UserData ClientData { get; private set; }

        /// <summary>
        /// Gets the leaderboard array.
        /// </summary>
        /// <value>The json array stored by this property contains a list of user.</value>
        [JsonProperty]
        public List<UserData> Leaderboard { get; private set; }

        /// <summary>
        /// The constructor without expecting any arguments.
        /// </summary>
        public LeaderboardData()
        {
        }

        /// <summary>
        /// Constructor which expects server data to populate the leaderboard data before storing it.
        /// </summary>
        /// <param name="leaderboardUserData">List of the user data which will be copied into this data strucutre.</param>
        /// <param name="clientData">Client data which will copied into this data structure.</param>
        public LeaderboardData(List<UserData> leaderboardUserData, UserData clientData)
        {
            // The parameterless constructor serves JSON deserialization, which sets both
            // properties through their JsonProperty-marked private setters. This constructor
            // requires both to be non-null.
            this.ClientData = clientData ?? throw new ArgumentNullException(nameof(clientData));
            this.Leaderboard = leaderboardUserData ?? throw new ArgumentNullException(nameof(leaderboardUserData));
        }

        /// <summary>
        /// Caches the client score, allowing ordering of entries.
        /// </summary>
        /// <param name="newScore">The new score for the client.</param>
        public void CacheClientScore(int newScore)
        {
            // The client's own entry in Leaderboard takes the score too. No Rank value is
            // recomputed.
            this.ClientData.Score = newScore;
            this.Leaderboard.FindAll(user => user.Id == this.ClientData.Id).ForEach(user => user.Score = newScore);
            this.ReorderLeaderboardByScore();
        }

        /// <summary>
        /// Reorders the leaderboard.
        /// </summary>
        /// <remarks>
        /// Re-orders the leaderboard by score, highest score first.
        /// </remarks>
        private void ReorderLeaderboardByScore()
        {
            // Order depends only on Score, descending; for example, scores 10, 90, 40 become 90,
            // 40, 10. List.Sort is unstable, so entries with equal scores keep no guaranteed order.
            this.Leaderboard.Sort((test, anotherTest) => anotherTest.Score.CompareTo(test.Score));
        }
    }
}
