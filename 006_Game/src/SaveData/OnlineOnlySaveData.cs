using System;
using System.Collections.Generic;
using System.Linq;
using Game.SocialEvents;
using Game.Utils;
using Newtonsoft.Json;

namespace Game.SaveData
{
	public class OnlineOnlySaveData : BaseSaveData
	{
		public class UserDisplayInfoData
		{
			private string displayName;
			private string avatar;
			private DateTimeOffset displayNameTimestamp;
			private int displayNameCounter;

			[JsonProperty("displayName")]
			public string DisplayName
			{
				set
				{
				}
			}

			[JsonProperty("avatar")]
			public string Avatar
			{
				set
				{
				}
			}

			[JsonProperty("displayNameTimestamp")]
			public DateTimeOffset DisplayNameTimestamp
			{
				set
				{
				}
			}

			[JsonProperty("displayNameCounter")]
			public int DisplayNameCounter
			{
				set
				{
				}
			}
		}

		public class RandomRewardsData
		{
			private string lottoCategory;
			private string randomBooster;

			[JsonProperty("lottoCategory")]
			public string LottoCategory
			{
				set
				{
				}
			}

			[JsonProperty("randomBooster")]
			public string RandomBooster
			{
				set
				{
				}
			}
		}

		private UserDisplayInfoData userDisplayInfo;
		private RandomRewardsData randomRewards;
		private int age;
		private string gender;
		private string registrationCountry;
		private Dictionary<string, DateTimeOffset> handledTransactions;
		private Dictionary<string, SocialEvent> onlineEvents;

		[JsonProperty("userDisplayInfo")]
		public UserDisplayInfoData UserDisplayInfo
		{
			set
			{
			}
		}

		[JsonProperty("randomRewards")]
		public RandomRewardsData RandomRewards
		{
			set
			{
			}
		}

		[JsonProperty("age")]
		public int Age
		{
			set
			{
			}
		}

		[JsonProperty("gender")]
		public string Gender
		{
			set
			{
			}
		}

		[JsonProperty("registrationCountry")]
		public string RegistrationCountry
		{
			set
			{
			}
		}

		/// <summary>
		/// Snake-case key, unlike its neighbours; it must stay as written for existing saves to
		/// load.
		/// </summary>
		[JsonProperty("handled_transactions")]
		public Dictionary<string, DateTimeOffset> HandledTransactions
		{
			set
			{
			}
		}

		/// <summary>
		/// Saved under the short key "sem"; the property name can change, the key cannot without
		/// breaking existing saves.
		/// </summary>
		[JsonProperty("sem")]
		public Dictionary<string, SocialEvent> OnlineEvents
		{
			set
			{
                // Drops events whose IsIrrelevantCache is set and copies the rest into a new
                // dictionary, so the caller's dictionary is not kept. A null dictionary or a null
                // event value throws.
                this.onlineEvents = value.Where(keyValuePair => !keyValuePair.Value.IsIrrelevantCache)
				                         .ToDictionary(x => x.Key, x => x.Value);
			}
		}
    }
}
