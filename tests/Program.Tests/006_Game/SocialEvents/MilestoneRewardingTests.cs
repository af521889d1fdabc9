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
	/// A progress event reads its milestones from the server's event, its score (the levels
	/// won) counts up to its highest milestone, claiming gives the rewards of every unclaimed
	/// milestone the score reached once, and the last milestone reached completes the event.
	/// A degrading win-streak event holds its milestones from the lowest to the highest and
	/// its streak counts up to the highest; a level lost takes one off.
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
				// A claim pays only the milestones the score has reached.
				levels.OnLevelFinished(levels, new LevelFinishedEventArgs { Success = true });
				spring.Rewarding.ClaimAllUnclaimedRewards();
				Assert.Equal((10, 1, false), (economy.GetBalance(CurrencyType.GOLD), spring.Rewarding.ClaimsCount, spring.Rewarding.IsCompleted));

				for (int won = 0; won < 2; won++)
					levels.OnLevelFinished(levels, new LevelFinishedEventArgs { Success = true });
				Assert.Equal(2, spring.Scoring.Score);
				Assert.True(spring.Rewarding.IsCompleted);

				spring.Rewarding.ClaimAllUnclaimedRewards();
				spring.Rewarding.ClaimAllUnclaimedRewards();
				Assert.Equal((15, 1, 2), (economy.GetBalance(CurrencyType.GOLD), economy.GetBalance(CurrencyType.HEART), spring.Rewarding.ClaimsCount));
			});
		}

		/// <summary>
		/// A win-streak event from the server follows its streak: completed at its top
		/// milestone, and no longer once a loss resets the streak.
		/// </summary>
		[Fact]
		public void AWinStreakEventIsCompletedAtItsTopMilestoneUntilALossResetsTheStreak()
		{
			GameRun.InWorld(application =>
			{
				var sem = SEMComponentTests.AddSem(application);
				var answer = new NetworkMessage();
				answer.SetParam("events", JObject.Parse(@"{ ""streak"": { ""Id"": ""streak"", ""Type"": ""WinStreakEvent"", ""Tag"": ""streak"",
					""StartTime"": ""2020-01-01T00:00:00+00:00"", ""EndTime"": ""2030-01-01T00:00:00+00:00"",
					""Milestones"": { ""1"": { ""_condition"": 2, ""_reward"": { ""GOLD"": 10 } } } } }"));
				sem.ReceiveEvents(answer);
				var streak = Assert.IsType<WinStreakEvent>(Assert.Single(sem.RunningEvents));
				var levels = EventManager.Instance;

				levels.OnLevelFinished(levels, new LevelFinishedEventArgs { Success = true });
				levels.OnLevelFinished(levels, new LevelFinishedEventArgs { Success = true });
				Assert.Equal((2, true), (streak.Rewarding.Progress, streak.Rewarding.IsCompleted));
				levels.OnLevelFinished(levels, new LevelFinishedEventArgs { Success = false });
				Assert.Equal((0, false), (streak.Rewarding.Progress, streak.Rewarding.IsCompleted));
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
