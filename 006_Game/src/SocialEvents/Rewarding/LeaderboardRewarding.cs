/*
 * Reads a tournament's leaderboard order and builds its reward table, passing along whether the
 * order is descending.
 */
using Game.SocialEvents.TemplateReaders;
using Game.SocialEvents.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.SocialEvents.Rewarding
{
    public partial class LeaderboardRewarding : EventRewarding
    {
        public string LeaderboardName { get; private set; }
        public string LeaderboardOrder { get; private set; }

        public LeaderboardRewards LeaderboardRewards { get; private set; }

        protected override void CopyProgressFrom(EventRewarding other)
        {
            LeaderboardRewarding eventRewarding = other as LeaderboardRewarding;
            if (eventRewarding == null)
                return;
        }

        internal override void ReadTournament(JToken tournament)
        {

            // A missing Leaderboard key leaves both values null; the reward table is still built,
            // from null.
            var leaderboard = tournament["Leaderboard"];
            var leaderboardRewards = leaderboard?["LeaderboardRewards"];

            if (leaderboard != null)
            {
                ReadLeaderboard(leaderboard);
            }

            // Descending when the order text contains desc in any letter case, for example
            // Descending; a null order gives false.
            LeaderboardRewards = new LeaderboardRewards(leaderboardRewards, LeaderboardOrder?.ToLower().Contains("desc") == true);
        }

        private void ReadLeaderboard(JToken leaderboard)
        {
            LeaderboardOrder = leaderboard["LeaderboardOrder"]?.ToString();
        }
    }
}
