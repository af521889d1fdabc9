/*
 * Holds the player's general saved state for JSON serialization with Newtonsoft.Json. Members
 * tagged with JsonProperty are written under the given key, several of them through the public Key
 * constants. Members without the attribute have no fixed key, so if they are serialized they use
 * their C# names. Related settings are grouped into nested classes, each reached through a public
 * field. Collections start empty, and on load Newtonsoft's default handling fills those existing
 * instances instead of swapping them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Game.SaveData
{
    public class PlayerSaveData : BaseSaveData
    {
        /// <summary>
        /// These constants are the JSON keys that the attributes below use. Changing one renames
        /// the saved key, so saves written with the old key no longer fill that member.
        /// </summary>
        public const string KeyClientId = "client_id";
        public const string KeyTimeToken = "time_token";
        public const string KeyLevelsCompleted = "levelsCompleted";
        public const string KeyLevelsStarted = "levelsStarted";
        public const string KeyPendingTransactions = "pendingTransactions";

        [JsonProperty(KeyTimeToken)]
        public long TimeToken { get; set; } = 0L;

        [JsonProperty(KeyLevelsCompleted)]
        public Dictionary<Game.Levels.LevelType, Pint> LevelsCompleted { get; set; } = new Dictionary<Game.Levels.LevelType, Pint>();

        [JsonProperty("allLevelsCompleted")]
        public bool AllLevelsCompleted { get; set; } = false;

        [JsonProperty(KeyLevelsStarted)]
        public int LevelsStarted { get; set; } = 0;

        [JsonProperty(KeyPendingTransactions)]
        public HashSet<string> PendingTransactions { get; set; } = new HashSet<string>();

        [JsonProperty(KeyClientId)]
        public string ClientId { get; set; } = "";

        [JsonProperty("uuid")]
        public string UUID { get; set; } = "";

        /// <summary>
        /// Has no initializer, so a save without this key reads as 0; the same holds for the two
        /// long counters below.
        /// </summary>
        [JsonProperty("compatibility_version")]
        public int CompatibilityVersion { get; set; }

        [JsonProperty("dirtiness")]
        public long DirtinessCounter { get; set; }

        [JsonProperty("dirtinessCloud")]
        public long DirtinessCloudCounter { get; set; }

        [JsonProperty("LastSaveDate")]
        public DateTimeOffset LastSaveDate { get; set; }

        [JsonProperty("LastProcessedMessage")]
        public long LastProcessedMessage { get; set; }

        public bool IsBanned { get; set; } = false;

        public string BanMessage { get; set; } = null;

        public bool IsMandatoryUpdate { get; set; } = false;

        public bool IsOptionalUpdate { get; set; } = false;

        /// <summary>
        /// Defaults to true, unlike the other flags, so only a loaded or assigned value of false
        /// clears it.
        /// </summary>
        public bool IsFirstLaunch { get; set; } = true;

        public bool IsDataCollectionShowed { get; set; } = false;

        public bool IsAliasIdInfoShowed { get; set; } = false;

        public int ConsecutiveWins { get; set; } = 0;

        public int ConsecutiveLosses { get; set; } = 0;

        /// <summary>
        /// Starts at 1, while the neighbouring counters start at 0.
        /// </summary>
        public int ConsecutiveLossesReward { get; set; } = 1;

        public int NotificationPopupShownAtMainMenu { get; set; } = 0;

        public int NotificationPopupShownAtOutOfLife { get; set; } = 0;

        public int NotificationPopupShownAtDailyReward { get; set; } = 0;

        public bool NotificationPopupAccepted { get; set; } = false;

        public bool GoogleDisclaimerAccepted { get; set; } = false;

        /// <summary>
        /// Null by default, so readers must handle a missing value; the two version strings below
        /// default to the non-empty "Alpha" instead.
        /// </summary>
        public string WhatsNewLastVersion { get; set; } = null;

        public string AvailableActionPointLastVersion { get; set; } = "Alpha";
        
        public string AvailableActionPointLastVersionDynamic { get; set; } = "Alpha";

        /// <summary>
        /// DateTime.MinValue compares earlier than any real date, so an elapsed-time check against
        /// it yields a very large span.
        /// </summary>
        public DateTime LastSessionDateTime { get; set; } = DateTime.MinValue;

        [JsonProperty("LevelsPlayed")] 
        public int LevelsPlayed { get; set; } = 0;

        [JsonProperty("CloudQuotaExceededWarningLastTime")]
        public DateTimeOffset CloudQuotaExceededWarningLastTime { get; set; }

        [JsonProperty("DataConflictPopUpLastTime")]
        public DateTimeOffset DataConflictPopUpLastTime { get; set; }

        public int ContentLevel { get; set; } = 0;

        public int MaxLevelSeen { get; set; } = 0;

        public bool UseSoftCurrencies { get; set; } = false;

        public int CompletedEmptyEvents { get; set; } = 0;

        public uint SubscriptionMask { get; set; } = 0;

        public int ConnectionErrorCounter { get; set; } = 0;

        public int GooglePlayGamesImportantPopupVersionShown { get; set; } = 0;

        /// <summary>
        /// Nullable: null means no time has been stored, and each of these three stays null until
        /// set.
        /// </summary>
        public DateTime? FirstLoadRequestUtc { get; set; } = null;

        public DateTime? LastConnectionAttemptUtc { get; set; } = null;

        public DateTime? LastSuccessfulConnectionUtc { get; set; } = null;

        public class RateGameData
        {
            public bool RateGamePopupAccepted { get; set; } = false;

            public string LastInstalledClientID { get; set; } = null;

            public DateTimeOffset LastDateWasPopped { get; set; } = default;

            public int NumberOfAttempts { get; set; } = 0;
        }
        /// <summary>
        /// A public field with no initializer, so it stays null until it is assigned in code or
        /// read from a save that holds it. The same holds for each nested-data field below, so
        /// callers must check for null before reading their members.
        /// </summary>
        public RateGameData RateGame;

        public class HourlyRewardData
        {
            public bool isUnlocked { get; set; } = false;

            public DateTimeOffset LastClaimedTime { get; set; } = default;

            public DateTimeOffset LastResetTime { get; set; } = default;
            
            public int TimeStep { get; set; } = 0;
        }
        public HourlyRewardData HourlyReward;
        
        public class DataCollectionSetting
        {
            public bool IsDataCollectionEnabled { get; set; } = false;
            
            public bool IsDataCollectionPopupShown { get; set; } = false;
        }
        public DataCollectionSetting DataCollection;
        
        public class MigrationRewards
        {
            public bool isMigrationRewardsCollected { get; set; } = false;

            public DateTimeOffset addedDate { get; set; } = default;
        }
        public MigrationRewards MigrationRewads;

        public class TLESaveData
        {
            /// <summary>
            /// The index of the time-limited event level last attempted, counted from 0.
            /// </summary>
            public int AttemptedLevelIndex { get; set; } = 0;
        }
        public TLESaveData TLESave;

        public class LevelChallengeSaveData
        {
            /// <summary>
            /// The ids of the level challenge's levels now in play.
            /// </summary>
            public List<string> ActiveLevelNames { get; set; } = new List<string>();
        }
        public LevelChallengeSaveData LevelChallengeSave;
    }
}
