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
				get => displayName;
				set
				{
					displayName = value;
				}
			}

			[JsonProperty("avatar")]
			public string Avatar
			{
				get => avatar;
				set
				{
					avatar = value;
				}
			}

			[JsonProperty("displayNameTimestamp")]
			public DateTimeOffset DisplayNameTimestamp
			{
				get => displayNameTimestamp;
				set
				{
					displayNameTimestamp = value;
				}
			}

			[JsonProperty("displayNameCounter")]
			public int DisplayNameCounter
			{
				set
				{
					displayNameCounter = value;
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
					lottoCategory = value;
				}
			}

			[JsonProperty("randomBooster")]
			public string RandomBooster
			{
				set
				{
					randomBooster = value;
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
			get => userDisplayInfo;
			set
			{
				userDisplayInfo = value;
			}
		}

		[JsonProperty("randomRewards")]
		public RandomRewardsData RandomRewards
		{
			set
			{
				randomRewards = value;
			}
		}

		[JsonProperty("age")]
		public int Age
		{
			set
			{
				age = value;
			}
		}

		[JsonProperty("gender")]
		public string Gender
		{
			set
			{
				gender = value;
			}
		}

		[JsonProperty("registrationCountry")]
		public string RegistrationCountry
		{
			set
			{
				registrationCountry = value;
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
				handledTransactions = value;
			}
		}

		/// <summary>
		/// Saved under the short key "sem"; the property name can change, the key cannot without
		/// breaking existing saves.
		/// </summary>
		/// <summary>
		/// The player's display name; null until the server sends one.
		/// </summary>
		[JsonIgnore]
		public string ProfileName => userDisplayInfo?.DisplayName;

		[JsonIgnore]
		public bool IsProfileNameSet => !string.IsNullOrEmpty(ProfileName);

		/// <summary>
		/// When the display name last changed; default before any name is set.
		/// </summary>
		[JsonIgnore]
		public DateTimeOffset LastNameChangeTime => userDisplayInfo?.DisplayNameTimestamp ?? default;

		/// <summary>
		/// The online events the save keeps (those not dropped as irrelevant); null before any are set.
		/// </summary>
		[JsonIgnore]
		public SocialEvent[] ValidEvents => onlineEvents?.Values.ToArray();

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
