using System.IO;
using Game.Components;
using Game.DataTables;
using Game.Levels;
using Game.Rewards;
using Game.Scripts.Events;
using Game.Tracking;
using Game.Tutorials;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// G15: lives are the economy's balance that the level manager keeps; losing one takes it from
	/// the balance, gaining stops at the economy table's limit.
	/// </summary>
	[Collection("Start")]
	public class LifeManagerTests
	{
		[Fact]
		public void LosingALifeTakesOneAndGainingStopsAtTheTablesLimit()
		{
			GameRun.InWorld(application =>
			{
				// Two post-progress levels, the second current: the level manager's start reads
				// the post-progress line before the main one is there.
				string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
				Directory.CreateDirectory(data);
				File.WriteAllText(Path.Combine(data, "post-progress-unlocks.json"), @"[
					{ ""Id"": ""a"", ""Levels"": [ ""pp1"" ], ""MilestoneRewards"": {} },
					{ ""Id"": ""b"", ""Levels"": [ ""pp2"" ], ""MilestoneRewards"": {} } ]");
				application.FindSystem<FileSystemManager>().DataPathInfos.Insert(0, new FileSystemManager.DataPathInfo(data, false));

				var player = RewardFacadeTests.AddPlayer(application);
				player.AddComponent<RewardFacade>();
				player.AddComponent<EventManager>();
				player.AddComponent<TutorialManager>();
				player.AddComponent<GameSettings>();
				player.AddComponent<PlayerSave>().SaveData.LevelsCompleted[LevelType.PostProgress] = 1;
				player.AddComponent<TenDailyChallengeSave>();
				player.AddComponent<GameTrackingComponent>();
				player.AddComponent<Economy>();
				DataTableTests.AddTable<TutorialABTestVersioningDataTable>(application, "[]");
				DataTableTests.AddTable<TutorialDataTable>(application, @"[ { ""Id"": ""V2"", ""TutorialWithoutLevel"": ""none"" } ]");
				DataTableTests.AddTable<TLELevelDataTable>(application, "[]");
				DataTableTests.AddTable<TenDailyLevelDataTable>(application, @"[ { ""Id"": ""d1"" }, { ""Id"": ""d2"" } ]");
				DataTableTests.AddTable<LevelChallengeLevelDataTable>(application, "[]");
				DataTableTests.AddTable<EconomyDataTable>(application, @"[ { ""Id"": ""Life"", ""MaxLimit"": 5 } ]");
				player.AddComponent<LevelDataTable>();
				var levels = player.AddComponent<LevelManager>();
				var lives = player.AddComponent<LifeManager>();
				Directory.Delete(data, true);

				lives.GainLife(CurrencyType.Life, 7);
				Assert.Equal(5u, levels.GetPlayerLives(CurrencyType.Life));

				lives.LoseLife(CurrencyType.Life);
				Assert.Equal(4u, levels.GetPlayerLives(CurrencyType.Life));

				lives.GainLife(CurrencyType.Life, 3);
				Assert.Equal(5u, levels.GetPlayerLives(CurrencyType.Life));
			});
		}
	}
}
