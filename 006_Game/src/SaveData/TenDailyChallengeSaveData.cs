using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Game.SaveData
{
	/// <summary>
	/// Ten daily challenge save data:
	/// </summary>
	public class TenDailyChallengeSaveData : BaseSaveData
	{
		/// <summary>
		/// Gets or sets the date created:
		/// </summary>
		[JsonProperty("DateCreated")]
		public DateTimeOffset DateCreated { get; set; }

		/// <summary>
		/// Gets or sets if the reward has been claimed:
		/// </summary>
		[JsonProperty("RewardClaimed")]
		public bool RewardClaimed { get; set; }

		/// <summary>
		/// Gets or sets the levels:
		/// </summary>
		[JsonProperty("Levels")]
		public Dictionary<string, Pint> Levels { get; set; }

		[JsonProperty("AttemptedLevelIndex")]
		public int AttemptedLevelIndex { get; set; }
	}
}
