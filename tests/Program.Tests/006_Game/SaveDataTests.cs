/*
 * Serializes two kinds of save data with Newtonsoft's JsonConvert and reads them back, checking
 * both the JSON written and the objects restored. The first test round-trips a newly built
 * PlayerSaveData. The second populates objects that already hold data, as a save read into live
 * state would be.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Game.Levels;
using Game.PostProgress;
using Game.SideProgress;
using Game.SaveData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The player's save data written as JSON and read back.
	/// </summary>
	public class SaveDataTests
	{
		[Fact]
		public void PlayerSaveDataRoundTripsItsCountsUnderTheirKeys()
		{
			var data = new PlayerSaveData
			{
				TimeToken = 42L,
				LevelsStarted = 3,
				LevelsCompleted = new Dictionary<LevelType, Pint> { { LevelType.Main, 12 }, { LevelType.TimeLimited, 2 } },
				PendingTransactions = new HashSet<string> { "t1" },
				RateGame = new PlayerSaveData.RateGameData { NumberOfAttempts = 2 },
			};

			string json = JsonConvert.SerializeObject(data);
			var written = JObject.Parse(json);
			// The dictionary's enum key is written as its name under the key constant the class
			// declares, so 12 is found at KeyLevelsCompleted, then Main.
			Assert.Equal(12, (int)written[PlayerSaveData.KeyLevelsCompleted]["Main"]);
			Assert.Equal(42L, (long)written[PlayerSaveData.KeyTimeToken]);

			var read = JsonConvert.DeserializeObject<PlayerSaveData>(json);
			Assert.Equal(12, (int)read.LevelsCompleted[LevelType.Main]);
			Assert.Equal(2, (int)read.LevelsCompleted[LevelType.TimeLimited]);
			Assert.Equal(3, read.LevelsStarted);
			Assert.Contains("t1", read.PendingTransactions);
			Assert.Equal(2, read.RateGame.NumberOfAttempts);
			// HourlyReward was never set, so it stays null through the round trip.
			Assert.Null(read.HourlyReward);
		}

		[Fact]
		public void SetsReadIntoHeldDataReplaceItsOwnAndStatesAreWrittenByName()
		{
			var levels = new PostProgressLevelsSaveData
			{
				CurrentLevels = new HashSet<string> { "a", "b" },
				PostProgressState = PostProgressState.MayNeedNewLevels,
				LastFinishedLevelDate = new DateTimeOffset(2026, 1, 2, 3, 4, 5, TimeSpan.FromHours(2)),
			};
			var events = new SideProgressEventSaveData
			{
				ParticipatedEventNames = new HashSet<string> { "spring" },
				EventCheckState = EventState.Claimed,
			};
			string levelsJson = JsonConvert.SerializeObject(levels);
			string eventsJson = JsonConvert.SerializeObject(events);
			// Both states are asserted as their names, not their numbers.
			Assert.Equal("MayNeedNewLevels", (string)JObject.Parse(levelsJson)["PostProgressState"]);
			Assert.Equal("Claimed", (string)JObject.Parse(eventsJson)["EventCheckState"]);

			// Each held object starts with a set entry that the JSON doesn't list: stale for the
			// levels and winter for the events.
			var heldLevels = new PostProgressLevelsSaveData { CurrentLevels = new HashSet<string> { "stale" } };
			var heldEvents = new SideProgressEventSaveData { ParticipatedEventNames = new HashSet<string> { "winter" } };
			JsonConvert.PopulateObject(levelsJson, heldLevels);
			JsonConvert.PopulateObject(eventsJson, heldEvents);

			// Newtonsoft's default reuses a collection already held and adds to it. These asserts
			// require the held sets to end with only the read values, with stale and winter gone.
			Assert.Equal(new[] { "a", "b" }, heldLevels.CurrentLevels.OrderBy(level => level));
			Assert.Equal(PostProgressState.MayNeedNewLevels, heldLevels.PostProgressState);
			Assert.Equal(TimeSpan.FromHours(2), heldLevels.LastFinishedLevelDate.Offset);
			Assert.Equal(new[] { "spring" }, heldEvents.ParticipatedEventNames);
			Assert.Equal(EventState.Claimed, heldEvents.EventCheckState);
		}
	}
}
