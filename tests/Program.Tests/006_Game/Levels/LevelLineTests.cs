/*
 * Builds a level line straight from three level rows and a save with one main level completed,
 * then feeds it finished-level events and records each count its completed-changed event reports.
 */
using System.Collections.Generic;
using System;
using Game.DataTables;
using Game.Levels;
using Game.SaveData;
using Game.Scripts.Events;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// A line of levels starts at the first level not completed, and only a first win of a
	/// level of its type counts it as completed.
	/// </summary>
	public class LevelLineTests
	{
		[Fact]
		public void TheLineStartsAfterTheCompletedLevelsAndCountsOnlyAFirstWin()
		{
			var save = new PlayerSaveData();
			save.LevelsCompleted[LevelType.Main] = 1;
			var levels = new[] { new LevelData { Id = "a" }, new LevelData { Id = "b" }, new LevelData { Id = "c" } };
			var line = new LevelLine(LevelType.Main, levels, save);
			var completed = new List<int>();
			line.LevelsCompletedChanged.Subscribe(new Action<int>(completed.Add));

			// One level completed and numbers starting at 1 put the line on level 2, the second
			// row, b.
			Assert.Equal(2, line.CurrentLevel);
			Assert.Equal("b", line.CurrentInfo.Data.Id);
			Assert.True(line.IsCurrentLevelUnlocked);
			// Level 3 lies past the first level not completed, so it reads as locked.
			line.CurrentLevel = 3;
			Assert.False(line.IsCurrentLevelUnlocked);

			line.LevelFinished(new LevelFinishedEventArgs { LevelInfo = new LevelInfo(levels[0], null, LevelType.Main, 1), Success = true });
			line.LevelFinished(new LevelFinishedEventArgs { LevelInfo = new LevelInfo(levels[1], null, LevelType.Main, 2), Success = false });
			line.LevelFinished(new LevelFinishedEventArgs { LevelInfo = new LevelInfo(levels[1], null, LevelType.Random, 2), Success = true });
			// None of these three counts: level 1 is already completed, the second is a loss, and
			// the third is of the Random type.
			Assert.Empty(completed);

			line.LevelFinished(new LevelFinishedEventArgs { LevelInfo = new LevelInfo(levels[1], null, LevelType.Main, 2), Success = true });
			// The first main win of level 2 reports the new completed count, 2.
			Assert.Equal(new[] { 2 }, completed);
		}
	}
}
