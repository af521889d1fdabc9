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
		}

		public BattlePassData BattlePass {
			get;
			set;
		}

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

		public class BattlePassData : IBattlePassSaveData {
			public bool IsBattlePassPurchased {
				get;
				set;
			}

			public int RewardClaimLevel {
				get;
				set;
			}
		}
	}
}
