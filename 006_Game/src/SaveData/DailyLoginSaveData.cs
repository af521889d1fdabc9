/*
 * Holds the daily login progress that OfflineCheckDailyReward reads and advances: the time of the
 * last claim, plus the week and day indexes of the next reward.
 */
using Newtonsoft.Json;
using System;

namespace Game.SaveData
{
	/// <summary>
	/// The JSON keys match the property names.
	/// </summary>
	public class DailyLoginSaveData : BaseSaveData
	{
		[JsonProperty("LastClaimedDate")]
		public DateTimeOffset LastClaimedDate { get; set; }

		[JsonProperty("Week")]
		public int Week { get; set; }

		[JsonProperty("Day")]
		public int Day { get; set; }

		[JsonProperty("WeekType")]
		public int WeekType { get; set; }

		[JsonProperty("MaxWeeks")]
		public int MaxWeeks { get; set; }
	}
}
