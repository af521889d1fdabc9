/*
 * Saves currency balances by currency type, the passive life reward state and an accumulated gold
 * total, each under its own JSON key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Game.DataTables;
using System;

namespace Game.SaveData
{
	/// <summary>
	/// Only CurrencyAmount is readable from outside this class.
	/// </summary>
	public class EconomySaveData : BaseSaveData
	{
		/// <summary>
		/// State of the passive life reward: an amount and an end time, which outside code can set
		/// but not read.
		/// </summary>
		public class PassiveCurrencyData
		{
            [JsonProperty("passiveLifeRewardAmount")]
            public int PassiveLifeRewardAmount { set; private get; }
            [JsonProperty("passiveLifeRewardEndTime")]
            public DateTimeOffset PassiveLifeRewardEndTime { set; private get; }
        }

		[JsonProperty("currencyAmount")]
		public Dictionary<CurrencyType, Pint> CurrencyAmount{ get; set; } = new Dictionary<CurrencyType, Pint>();

		[JsonProperty("passiveCurrency")]
		public PassiveCurrencyData PassiveCurrency{ set; private get; }
		
		[JsonProperty("accumlatedGold")]
		public long AccumlatedGold{ set; private get; }

    }
}
