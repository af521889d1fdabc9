using System.Collections.Generic;
using Game;
using Game.Levels;
using Game.SaveData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// G42: the player's save data written as JSON and read back.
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
			Assert.Equal(12, (int)written[PlayerSaveData.KeyLevelsCompleted]["Main"]);
			Assert.Equal(42L, (long)written[PlayerSaveData.KeyTimeToken]);

			var read = JsonConvert.DeserializeObject<PlayerSaveData>(json);
			Assert.Equal(12, (int)read.LevelsCompleted[LevelType.Main]);
			Assert.Equal(2, (int)read.LevelsCompleted[LevelType.TimeLimited]);
			Assert.Equal(3, read.LevelsStarted);
			Assert.Contains("t1", read.PendingTransactions);
			Assert.Equal(2, read.RateGame.NumberOfAttempts);
			Assert.Null(read.HourlyReward);
		}
	}
}
