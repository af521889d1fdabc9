using System.IO;
using System.Linq;
using Game.Components;
using Game.DataTables;
using Game.Levels;
using Game.Scripts.Events;
using Game.SideProgress;
using Program.Tests.GameBoard;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The ten daily challenge is a line of the daily table's levels; once the player attempts
	/// its last level, a level of the level table not yet in the line is drawn for the daily table,
	/// and the line is built again from the daily table read anew; a daily level won is the one
	/// the challenge follows.
	/// </summary>
	[Collection("Start")]
	public class TenDailyChallengeTests
	{
		static string Level(string id) => $@"{{ ""Id"": ""{id}"", ""Json"": {{ ""FilePath"": ""Levels/{id}.level"",
			""data"": {{ ""id"": {{ ""{id}"": """" }}, ""Path"": {{ ""Levels/{id}.level"": """" }} }} }} }}";

		static void SetRows(TableComponent table, params string[] ids)
		{
			table.FileName = Path.GetTempFileName();
			File.WriteAllText(table.FileName, "[" + string.Join(",", ids.Select(Level)) + "]");
			table.RefreshTable();
		}

		[Fact]
		public void AttemptingTheLastDailyLevelBuildsTheLineAgainFromTheDailyTable()
		{
			GameRun.InWorld(application =>
			{
				var (levels, lives) = LifeManagerTests.AddLives(application);
				var player = lives.GameObject;
				// The level table's levels, read from the data paths.
				string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
				Directory.CreateDirectory(data);
				File.WriteAllText(Path.Combine(data, JsonData.Tables.Levels + ".json"), "[" + Level("m1") + "]");
				application.FindSystem<FileSystemManager>().DataPathInfos.Insert(0, new FileSystemManager.DataPathInfo(data, false));
				DataTableTests.AddTable<LevelLocationDataTable>(application, "[]");
				player.GetComponent<LevelDataTable>().RefreshLevelData();
				Directory.Delete(data, true);
				var daily = Find.First<TenDailyLevelDataTable>();
				SetRows(daily, "d1", "d2");
				levels.UpdateTenDailyLevels();
				Assert.Equal(new[] { "d1", "d2" }, levels.LevelLines[LevelType.TenDailyChallenge].Levels.Select(level => level.Id));

				// The daily table now holds a third level; attempting the first one keeps the line.
				File.WriteAllText(daily.FileName, "[" + string.Join(",", new[] { "d1", "d2", "d3" }.Select(Level)) + "]");
				var save = player.GetComponent<TenDailyChallengeSave>();
				save.AttemptedLevelIndex = 0;
				Assert.Equal(2, levels.LevelLines[LevelType.TenDailyChallenge].LevelCount);

				save.AttemptedLevelIndex = 1;
				Assert.Equal(new[] { "d1", "d2", "d3" }, levels.LevelLines[LevelType.TenDailyChallenge].Levels.Select(level => level.Id));
				File.Delete(daily.FileName);
			});
		}

		/// <summary>
		/// The daily level won is the one the challenge follows; the last one, with every level of
		/// the level table already drawn, leaves the line as it is.
		/// </summary>
		[Fact]
		public void WinningTheLastDailyLevelFollowsItAndKeepsTheLineWhenNoLevelIsLeftToDraw()
		{
			GameRun.InWorld(application =>
			{
				var logic = GameLogicTests.LoadLevel(application, 20);
				var (levels, lives) = LifeManagerTests.AddLives(application);
				lives.GameObject.AddComponent<GenericDevelopmentParameters>();
				var side = new GameObject(application.World, "SideProgress") { Enabled = false };
				application.World.Root.AddChild(side);
				side.AddComponent<SideProgressManager>();
				var daily = Find.First<TenDailyLevelDataTable>();
				SetRows(daily, "d1", "d2");
				levels.UpdateTenDailyLevels();
				var line = levels.LevelLines[LevelType.TenDailyChallenge];

				// As the level's game logic tells the hub once the second daily level is won.
				var won = new LevelFinishedEventArgs { LevelInfo = new LevelInfo(line.Levels[1], null, LevelType.TenDailyChallenge, 2), Success = true };
				EventManager.Instance.OnLevelFinished(logic, won);

				Assert.Equal(1, levels.TenDailyLevelsCompleted);
				Assert.Equal(new[] { "d1", "d2" }, levels.LevelLines[LevelType.TenDailyChallenge].Levels.Select(level => level.Id));
				File.Delete(daily.FileName);
			});
		}
	}
}
