/*
 * Leaderboard reward tiers are read in two ways here. The first test feeds a server answer to the
 * social-event component and inspects the saved offline events and the running events. The other
 * two build LeaderboardRewards straight from a JToken, without GameRun.InWorld, once from a flat
 * array of tiers and once from an object of named sections.
 */
using System.Linq;
using Game.Online;
using Game.SocialEvents.ConcreteEvents;
using Game.SocialEvents.Types;
using Newtonsoft.Json.Linq;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.SocialEvents
{
	/// <summary>
	/// The reward tiers of a leaderboard event, read from the server's event JSON in both the
	/// forms it sends, and a power-up leaderboard event read with its tournament.
	/// </summary>
	[Collection("Start")]
	public class LeaderboardRewardsTests
	{
		[Fact]
		public void ALeaderboardEventReadsItsTournamentsOrderAndTiersWhichItMayLack()
		{
			GameRun.InWorld(application =>
			{
				var sem = SEMComponentTests.AddSem(application);
				// The start lies in the past and the end far ahead, which the closing count of two
				// running events relies on.
				const string times = @"""StartTime"": ""2020-01-01T00:00:00+00:00"", ""EndTime"": ""2030-01-01T00:00:00+00:00""";
				var answer = new NetworkMessage();
				// The powerup types come as one comma-separated string; the second event gives its
				// order as "asc" and has no rewards list.
				answer.SetParam("events", JObject.Parse(@"{
					""bombs"": { ""Id"": ""bombs"", ""Type"": ""TriggerPowerUpLeaderboardEvent"", ""Tag"": ""pw"", " + times + @",
						""EventTunings"": { ""_tag_to_collect"": ""Bomb, Rocket"" },
						""Tournament"": { ""Leaderboard"": { ""LeaderboardOrder"": ""Descending"", ""LeaderboardRewards"": [ { ""rank"": 1, ""rank_to"": 3 } ] } } },
					""plain"": { ""Id"": ""plain"", ""Type"": ""TriggerPowerUpLeaderboardEvent"", ""Tag"": ""pw"", " + times + @",
						""Tournament"": { ""Leaderboard"": { ""LeaderboardOrder"": ""asc"" } } } }"));

				sem.ReceiveEvents(answer);

				var bombs = Assert.IsType<TriggerPowerUpLeaderboardEvent>(sem.SaveData.OfflineEvents["bombs"]);
				// "Bomb, Rocket" yields two entries with the space after the comma gone.
				Assert.Equal(new[] { "Bomb", "Rocket" }, bombs.Scoring.PowerUpTypesToTrigger);
				Assert.True(bombs.Rewarding.LeaderboardRewards.Descending);
				Assert.Equal((1, 3), (bombs.Rewarding.LeaderboardRewards.ByRank.Single().From, bombs.Rewarding.LeaderboardRewards.ByRank.Single().To));
				var plain = Assert.IsType<TriggerPowerUpLeaderboardEvent>(sem.SaveData.OfflineEvents["plain"]).Rewarding.LeaderboardRewards;
				// "asc" reads as not descending, and with no rewards key both tier lists are empty
				// rather than null.
				Assert.False(plain.Descending);
				Assert.Empty(plain.ByRank);
				Assert.Empty(plain.ByPercentile);
				Assert.Equal(2, sem.RunningEvents.Count());
			});
		}

		[Fact]
		public void AnArrayOfTiersIsSplitByTheKeyEachTierHolds()
		{
			var rewards = new LeaderboardRewards(JToken.Parse(
				"[{\"percentile\":10,\"gifts\":{}},{\"rank\":1,\"rank_to\":3,\"min_score\":50},{\"rank\":4},{\"other\":1}]"));

			// Each entry goes where its key sends it: percentile to ByPercentile, rank to ByRank.
			// The entry holding neither lands in no list.
			Assert.Equal(new[] { 10 }, System.Linq.Enumerable.Select(rewards.ByPercentile, tier => tier.Percentile));
			Assert.Equal(2, rewards.ByRank.Count);
			Assert.Equal((1, 3, 50), (rewards.ByRank[0].From, rewards.ByRank[0].To, rewards.ByRank[0].MinimumScore));
			// A rank tier without rank_to covers one rank (4 to 4), and a missing min_score reads
			// as 0.
			Assert.Equal((4, 4, 0), (rewards.ByRank[1].From, rewards.ByRank[1].To, rewards.ByRank[1].MinimumScore));
		}

		[Fact]
		public void InSectionsABadTierIsSkippedAndAMissingSectionIsEmpty()
		{
			// Tiers are the values of the section's keys; "broken" holds a number, not an object.
			var rewards = new LeaderboardRewards(JToken.Parse(
				"{\"awards_by_percentile\":{\"top\":{\"percentile\":5},\"broken\":7,\"rest\":{\"percentile\":50}}}"));

			Assert.Equal(new[] { 5, 50 }, System.Linq.Enumerable.Select(rewards.ByPercentile, tier => tier.Percentile));
			// With no by-rank section, ByRank is empty, not null.
			Assert.Empty(rewards.ByRank);
		}
	}
}
