using Game.SocialEvents.Types;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.SocialEvents
{
	/// <summary>
	/// G35: the reward tiers of a leaderboard event, read from the server's event JSON in both the
	/// forms it sends.
	/// </summary>
	public class LeaderboardRewardsTests
	{
		[Fact]
		public void AnArrayOfTiersIsSplitByTheKeyEachTierHolds()
		{
			var rewards = new LeaderboardRewards(JToken.Parse(
				"[{\"percentile\":10,\"gifts\":{}},{\"rank\":1,\"rank_to\":3,\"min_score\":50},{\"rank\":4},{\"other\":1}]"));

			Assert.Equal(new[] { 10 }, System.Linq.Enumerable.Select(rewards.ByPercentile, tier => tier.Percentile));
			Assert.Equal(2, rewards.ByRank.Count);
			Assert.Equal((1, 3, 50), (rewards.ByRank[0].From, rewards.ByRank[0].To, rewards.ByRank[0].MinimumScore));
			Assert.Equal((4, 4, 0), (rewards.ByRank[1].From, rewards.ByRank[1].To, rewards.ByRank[1].MinimumScore));
		}

		[Fact]
		public void InSectionsABadTierIsSkippedAndAMissingSectionIsEmpty()
		{
			var rewards = new LeaderboardRewards(JToken.Parse(
				"{\"awards_by_percentile\":{\"top\":{\"percentile\":5},\"broken\":7,\"rest\":{\"percentile\":50}}}"));

			Assert.Equal(new[] { 5, 50 }, System.Linq.Enumerable.Select(rewards.ByPercentile, tier => tier.Percentile));
			Assert.Empty(rewards.ByRank);
		}
	}
}
