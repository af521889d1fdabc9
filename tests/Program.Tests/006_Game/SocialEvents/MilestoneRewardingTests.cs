using System.Linq;
using Game.Components;
using Game.DailyLogin;
using Game.DataTables;
using Game.Online;
using Game.Rewards;
using Game.Scripts.Events;
using Game.SocialEvents.ConcreteEvents;
using Newtonsoft.Json.Linq;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.SocialEvents
{
	/// <summary>
	/// G31: a progress event reads its milestones from the server's event, its score (the levels
	/// won) counts up to its highest milestone, and claiming gives every unclaimed milestone's
	/// rewards once. G33: a degrading win-streak event holds its milestones from the lowest to the
	/// highest and its streak counts up to the highest; a level lost takes one off.
	/// </summary>
	[Collection("Start")]
	public class MilestoneRewardingTests
	{
		[Fact]
		public void AProgressEventCountsUpToItsLastMilestoneAndClaimingGivesTheMilestonesRewards()
		{
			GameRun.InWorld(application =>
			{
				var sem = SEMComponentTests.AddSem(application);
				var economy = sem.GameObject.AddComponent<Economy>();
				sem.GameObject.AddComponent<RewardSource>();
				sem.GameObject.AddComponent<RewardFacade>();
				var answer = new NetworkMessage();
				answer.SetParam("events", JObject.Parse(@"{ ""spring"": { ""Id"": ""spring"", ""Type"": ""ProgressEvent"", ""Tag"": ""flowers"",
					""StartTime"": ""2020-01-01T00:00:00+00:00"", ""EndTime"": ""2030-01-01T00:00:00+00:00"",
					""Milestones"": { ""1"": { ""_condition"": 1, ""_reward"": { ""GOLD"": 10 } }, ""2"": { ""_condition"": 2, ""_reward"": { ""GOLD"": 5, ""HEART"": 1 } } } } }"));
				sem.ReceiveEvents(answer);
				var spring = Assert.IsType<ProgressEvent>(Assert.Single(sem.RunningEvents));

				var levels = EventManager.Instance;
				for (int won = 0; won < 3; won++)
					levels.OnLevelFinished(levels, new LevelFinishedEventArgs { Success = true });
				Assert.Equal(2, spring.Scoring.Score);

				spring.Rewarding.ClaimAllUnclaimedRewards();
				spring.Rewarding.ClaimAllUnclaimedRewards();
				Assert.Equal((15, 1, 2), (economy.GetBalance(CurrencyType.GOLD), economy.GetBalance(CurrencyType.HEART), spring.Rewarding.ClaimsCount));
			});
		}

		[Fact]
		public void AStreakCountsTheLevelsWonUpToItsTopMilestoneAndALossTakesOneOff()
		{
			GameRun.InWorld(application =>
			{
				var sem = SEMComponentTests.AddSem(application);
				var answer = new NetworkMessage();
				answer.SetParam("events", JObject.Parse(@"{ ""streak"": { ""Id"": ""streak"", ""Type"": ""DegradingWinStreakEvent"", ""Tag"": ""streak"",
					""StartTime"": ""2020-01-01T00:00:00+00:00"", ""EndTime"": ""2030-01-01T00:00:00+00:00"",
					""Milestones"": { ""1"": { ""_condition"": 3, ""_reward"": { ""GOLD"": 10 } }, ""2"": { ""_condition"": 1, ""_reward"": { ""GOLD"": 5 } } } } }"));

				sem.ReceiveEvents(answer);
				var streak = Assert.IsType<DegradingWinStreakEvent>(Assert.Single(sem.RunningEvents));
				Assert.Equal(new[] { 1, 3 }, streak.Rewarding.Milestone.Select(milestone => milestone.RequiredTokens));

				var levels = EventManager.Instance;
				for (int won = 0; won < 4; won++)
					levels.OnLevelFinished(levels, new LevelFinishedEventArgs { Success = true });
				Assert.Equal(3, streak.Scoring.Score);
				levels.OnLevelFinished(levels, new LevelFinishedEventArgs { Success = false });
				Assert.Equal(2, streak.Scoring.Score);
			});
		}
	}
}
