using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Game.SideProgress;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Game.SaveData {
	public class SideProgressEventSaveData : BaseSaveData {
		public String FreeCharacter {
			get;
			set;
		}

		public String ExtraCharacter {
			get;
			set;
		}

		public String ConfiguredEventName {
			get;
			set;
		}

		/// <summary>
		/// Replace makes Json.NET assign a fresh set on load instead of adding into an existing
		/// one, so saved names never merge with defaults.
		/// </summary>
		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public HashSet<string> ParticipatedEventNames {
			get;
			set;
		} = new HashSet<string>();

		public BattlePassData BattlePass {
			get;
			set;
		} = new BattlePassData();

		/// <summary>
		/// Stored by name, so renaming a state breaks older saves.
		/// </summary>
		[JsonConverter(typeof (StringEnumConverter))]
		public EventState EventCheckState {
			get;
			set;
		}

		public int EventConsecutiveLosses {
			get;
			set;
		}

		/// <summary>
		/// The event running now (empty when none), the events downloaded, the days in a row each
		/// event was played, the new milestone rewards to show, and whether the event was shown
		/// and may still spawn its first-time material.
		/// </summary>
		public SavedString CurrentlyActiveEvent { get; set; } = "";
		public List<string> DownloadedEvents { get; set; } = new List<string>();
		public ConsecutiveEventsData ConsecutiveEvents { get; set; } = new ConsecutiveEventsData();
		public List<string> NewMilestoneRewards { get; set; } = new List<string>();
		public bool HasEventBeenShown { get; set; }
		public bool CanSpawnFTUEMaterial { get; set; } = true;

		public class BattlePassData : IBattlePassSaveData {
			public bool IsBattlePassPurchased {
				get;
				set;
			}

			public int RewardClaimLevel {
				get;
				set;
			}

			/// <summary>
			/// The season the pass was saved for.
			/// </summary>
			public DateTimeOffset SeasonStart { get; set; }
		}
	}
}
