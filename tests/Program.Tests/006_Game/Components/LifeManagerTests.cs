using System.IO;
using System.Linq;
using Game.Components;
using Game.DataTables;
using Game.Levels;
using Game.Rewards;
using Game.Scripts.Events;
using Game.SideProgress;
using Game.Tracking;
using Game.Tutorials;
using Ixtarex.Engine;
using Program.Tests.GameBoard;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// Lives are the economy's balance that the level manager keeps; losing one takes it from
	/// the balance and it comes back one regeneration time later, gaining stops at the economy
	/// table's limit, and a lost level costs one.
	/// </summary>
	[Collection("Start")]
	public class LifeManagerTests
	{
		/// <summary>
		/// The player with the level manager and the life manager, and the event hub unless the
		/// world has one (a loaded level's).
		/// </summary>
		internal static (LevelManager, LifeManager) AddLives(GameApplication application, int postProgressLevels = 2, int postProgressCompleted = 1)
		{
			// Post-progress levels (two unless asked), the one after those completed (one unless
			// asked) current.
			string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(data);
			File.WriteAllText(Path.Combine(data, "post-progress-unlocks.json"), "[" + string.Join(",", Enumerable.Range(1, postProgressLevels)
				.Select(i => $@"{{ ""Id"": ""p{i}"", ""Levels"": [ ""pp{i}"" ], ""MilestoneRewards"": {{}} }}")) + "]");
			application.FindSystem<FileSystemManager>().DataPathInfos.Insert(0, new FileSystemManager.DataPathInfo(data, false));

			var player = RewardFacadeTests.AddPlayer(application);
			player.AddComponent<RewardFacade>();
			if (Find.First<EventManager>() == null)
				player.AddComponent<EventManager>();
			player.AddComponent<TutorialManager>();
			player.AddComponent<GameSettings>();
			player.AddComponent<PlayerSave>().SaveData.LevelsCompleted[LevelType.PostProgress] = postProgressCompleted;
			player.AddComponent<TenDailyChallengeSave>();
			player.AddComponent<GameTrackingComponent>();
			player.AddComponent<Economy>();
			// The clock: the time manager reads the game root's online time (not started: no connection).
			var root = new GameObject(application.World, "GameRoot") { Enabled = false };
			root.Tags.Add("GameRoot");
			application.World.Root.AddChild(root);
			root.AddComponent<Game.Online.EasyOnlineComponent>();
			player.AddComponent<TimeManager>();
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
			return (levels, lives);
		}

		[Fact]
		public void LosingALifeTakesOneAndGainingStopsAtTheTablesLimit()
		{
			GameRun.InWorld(application =>
			{
				var (levels, lives) = AddLives(application);

				lives.GainLife(CurrencyType.Life, 7);
				Assert.Equal(5u, levels.GetPlayerLives(CurrencyType.Life));

				lives.LoseLife(CurrencyType.Life);
				Assert.Equal(4u, levels.GetPlayerLives(CurrencyType.Life));

				lives.GainLife(CurrencyType.Life, 3);
				Assert.Equal(5u, levels.GetPlayerLives(CurrencyType.Life));
			});
		}

		[Fact]
		public void ALostLifeComesBackOneRegenerationTimeLater()
		{
			GameRun.InWorld(application =>
			{
				var (levels, lives) = AddLives(application);
				// Every life type's row, regular lives coming back at once.
				DataTableTests.ReadRows(Find.First<EconomyDataTable>(), @"[ { ""Id"": ""Life"", ""MaxLimit"": 5, ""GenerationTime"": 0 },
					{ ""Id"": ""InfiniteLife"", ""MaxLimit"": 5 }, { ""Id"": ""TIME_VOUCHER"", ""MaxLimit"": 5 } ]");
				lives.GainLife(CurrencyType.Life, 5);

				lives.LoseLife(CurrencyType.Life);
				Assert.Equal(4u, levels.GetPlayerLives(CurrencyType.Life));
				lives.OnUpdate();

				Assert.Equal(5u, levels.GetPlayerLives(CurrencyType.Life));
			});
		}

		[Fact]
		public void ALostLifeIsKeptInThePlayersSave()
		{
			GameRun.InWorld(application =>
			{
				var (levels, lives) = AddLives(application);
				lives.GainLife(CurrencyType.Life, 5);

				lives.LoseLife(CurrencyType.Life);
				lives.Destroy();

				var saved = lives.GameObject.GetComponent<PlayerSaveStorage>().Get(lives.SerializedName);
				Assert.Equal(1u, (uint)saved["Life"]["WasLossOccured"]);
			});
		}

		/// <summary>
		/// A player whose save records a lost life while holding none starts again: the loss
		/// stays recorded and no life is made up.
		/// </summary>
		[Fact]
		public void APlayerWhoLostTheLastLifeStartsAgainWithTheLossKept()
		{
			GameRun.InWorld(application =>
			{
				var (levels, lives) = AddLives(application);
				lives.GameObject.AddComponent<GenericDevelopmentParameters>();
				lives.GainLife(CurrencyType.Life, 1);
				lives.LoseLife(CurrencyType.Life);
				lives.Destroy();

				var again = levels.GameObject.AddComponent<LifeManager>();

				Assert.Equal(0u, levels.GetPlayerLives(CurrencyType.Life));
				var saved = again.GameObject.GetComponent<PlayerSaveStorage>().Get(again.SerializedName);
				Assert.Equal(1u, (uint)saved["Life"]["WasLossOccured"]);
			});
		}

		[Fact]
		public void ALevelLostOnItsLastMoveCostsOneLife()
		{
			GameRun.InWorld(application =>
			{
				var logic = GameLogicTests.LoadLevel(application, 1);
				var (levels, lives) = AddLives(application);
				lives.GameObject.AddComponent<GenericDevelopmentParameters>();
				// No side event running (its manager not started).
				var side = new GameObject(application.World, "SideProgress") { Enabled = false };
				application.World.Root.AddChild(side);
				side.AddComponent<SideProgressManager>();
				lives.GainLife(CurrencyType.Life, 5);

				logic.Move(null);
				GameLogicTests.RunOut(logic.GameObject.GetComponents<Game.Scripts.Coroutine>().Last());

				Assert.Equal(4u, levels.GetPlayerLives(CurrencyType.Life));
			});
		}

		[Fact]
		public void ALevelStartGrantsOneLifeThatHasComeDue()
		{
			GameRun.InWorld(application =>
			{
				var logic = GameLogicTests.LoadLevel(application, 1);
				var (levels, lives) = AddLives(application);
				// Three lives below the limit queue three entries, due at once.
				lives.GainLife(CurrencyType.Life, 3);

				// The next level's game logic, on the same board and conditions, runs until it has started.
				var next = new GameObject(application.World, "NextLevel");
				application.World.Root.AddChild(next);
				var nextLogic = next.AddComponent<Game.Scripts.GameLogic>();
				nextLogic.FailCondition = logic.FailCondition;
				nextLogic.VictoryCondition = logic.VictoryCondition;
				nextLogic.MoveCounter = new Game.Pint(1);
				GameLogicTests.RunOut(next.GetComponent<Game.Scripts.Coroutine>());

				Assert.Equal(4u, levels.GetPlayerLives(CurrencyType.Life));
			});
		}
	}
}
