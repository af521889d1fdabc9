using Newtonsoft.Json;
using System;

namespace Game.SaveData
{
	/// <summary>
	/// The JSON keys match the property names. The values are write-only outside this class.
	/// </summary>
	public class DailyLoginSaveData : BaseSaveData
	{
		[JsonProperty("LastClaimedDate")]
		public DateTimeOffset LastClaimedDate { set; private get; }

		[JsonProperty("Week")]
		public int Week { set; private get; }

		[JsonProperty("Day")]
		public int Day { set; private get; }

		[JsonProperty("WeekType")]
		public int WeekType { set; private get; }
	}
}
