using System.Linq;
using Game.Components;
using Game.DataTables;
using Game.Levels;
using Game.Scripts;
using Game.SideProgress;
using Ixtarex.Engine;
using Program.Tests.GameBoard;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// A won level reaches the level manager, which hands it to its level's line; the
	/// line records the win in the player's save and moves on to the next level, which becomes the
	/// level manager's current level.
	/// </summary>
	[Collection("Start")]
	public class LevelManagerTests
	{
		[Fact]
		public void WinningTheCurrentLevelRecordsItAndMovesItsLineToTheNextLevel()
		{
			GameRun.InWorld(application =>
			{
				var logic = GameLogicTests.LoadLevel(application, 20);
				var (levels, lives) = LifeManagerTests.AddLives(application, postProgressLevels: 3);
				lives.GameObject.AddComponent<GenericDevelopmentParameters>();
				var side = new GameObject(application.World, "SideProgress") { Enabled = false };
				application.World.Root.AddChild(side);
				side.AddComponent<SideProgressManager>();
				var line = levels.LevelLines[LevelType.PostProgress];
				Assert.Equal(2, levels.CurrentLevel.Number);

				logic.FinishLevel(GameLogic.LevelEndMode.Success, logic.PoolRewards, logic.MoveCounter);
				GameLogicTests.RunOut(logic.GameObject.GetComponents<Coroutine>().Last());

				Assert.Equal(2, (int)lives.GameObject.GetComponent<PlayerSave>().SaveData.LevelsCompleted[LevelType.PostProgress]);
				Assert.Equal(3, line.CurrentLevel);
				Assert.Equal("pp3", line.CurrentInfo.Data.Id);
				Assert.Equal("pp3", levels.CurrentLevel.Data.Id);
			});
		}

		/// <summary>
		/// A new player's start: no level of any line completed, the level manager starts on the
		/// first level of its highest line that holds one (here the post-progress line).
		/// </summary>
		[Fact]
		public void ANewPlayersStartIsOnTheFirstLevel()
		{
			GameRun.InWorld(application =>
			{
				var (levels, _) = LifeManagerTests.AddLives(application, postProgressCompleted: 0);

				Assert.Equal(1, levels.MainLevelLine.CurrentLevel);
				Assert.Equal("pp1", levels.CurrentLevel.Data.Id);
			});
		}

		/// <summary>
		/// The event levels' table read anew gives the level manager's time-limited line its
		/// levels.
		/// </summary>
		[Fact]
		public void TheEventLevelsTableReadAnewBuildsTheTimeLimitedLineAgain()
		{
			GameRun.InWorld(application =>
			{
				var (levels, _) = LifeManagerTests.AddLives(application);

				DataTableTests.ReadRows(Find.First<TLELevelDataTable>(), @"[ { ""Id"": ""e1"" }, { ""Id"": ""e2"" } ]");

				Assert.Equal(new[] { "e1", "e2" }, levels.LevelLines[LevelType.TimeLimited].Levels.Select(level => level.Id));
			});
		}
	}
}
