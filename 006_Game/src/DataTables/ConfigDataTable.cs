/*
 * Turns the table's key/value rows into one typed ConfigData object, exposed as Config, and also
 * offers a raw text lookup by key. Each time the table refreshes, OnTableRefreshed builds a fresh
 * ConfigData. It matches every row key against a fixed list, converts the value to that field's
 * type, and then runs Validate once all rows are in. Keys not in the list are ignored, and fields
 * with no row keep their type's default. SetFastValue writes level-0 values straight into
 * protectedCrmData through a token-to-index map, and Config stays as built until the next refresh.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.DataTables
{
    /// <summary>
    /// Two views read the same rows. Config holds the typed copy made at the last refresh, while
    /// the string indexer looks the key up again through TryGetValue on each access.
    /// </summary>
    public class ConfigDataTable : CrmTableComponent, IFastAccess
    {
        /// <summary>
        /// Every property starts at its type's default (0, false or null) and keeps it when the
        /// table has no row for it. OnTableRefreshed makes a new instance on each refresh rather
        /// than clearing this one.
        /// </summary>
        public class ConfigData
        {
            public int LastActionPointReminderLevel { get; internal set; }
            public string LastActionPointReminderStory { get; internal set; }

            /// <summary>
            /// Filled from the row keyed ABTest_HardTutorial, without the _B suffix.
            /// </summary>
            public int ABTest_HardTutorial_B { get; internal set; }

            public int QuestUnlockLevel { get; internal set; }

            /// <summary>
            /// This is the only float field, and Validate logs it when it is negative.
            /// </summary>
            public float ConnectionTimeoutInSeconds { get; internal set; }

            public bool SkipExtraStepInGameplayTuto { get; internal set; }

            public bool SkipExtraStepInPowerupTuto { get; internal set; }

            public bool ShowCharactersBeforeUnlock { get; internal set; }

            /// <summary>
            /// Nullable so that null means the table had no AvailableLevels row. Once that row is
            /// read the value is never null, and Validate skips its range check only for null.
            /// </summary>
            public int? AvailableLevels { get; internal set; }

            public string LastAvailableNarrative { get; internal set; }

            public bool EnableCharacterFilter { get; internal set; }

            /// <summary>
            /// Filled from the row keyed SingularEnabled.
            /// </summary>
            public bool IsSingularEnabled { get; internal set; }

            /// <summary>
            /// This and the next two have a public setter and a private getter, so code outside
            /// ConfigData can assign them but not read them.
            /// </summary>
            public string NotificationPopUpAfterCharacterUnlock { set; private get; }

            public int NotificationPopUpUnlockLevel { set; private get; }

            public int NotificationPopUpUnlockLevelAmount { set; private get; }

            public int NotificationPopUpAmountAtOutOfLife { get; internal set; }

            public int NotificationPopUpAmountDailyReward { get; internal set; }

            public int LocalNotificationStartTime { get; internal set; }

            public int LocalNotificationStopTime { get; internal set; }

            /// <summary>
            /// The three uint level fields are parsed with Convert.ToUInt32, so a value such as
            /// "-1" throws OverflowException during parsing instead of reaching Validate. This one
            /// is filled from the row keyed DailyRewardsRequiredLevel.
            /// </summary>
            public uint DailyRewardRequiredLevel { get; internal set; }

            public uint ShopRequiredLevel { get; internal set; }

            public uint LotteryWheelRequiredLevel { get; internal set; }

            public int RandomBoosterUnlockLevel { get; internal set; }

            public int InterstitialUnlockLevel { get; internal set; }

            public bool EnableMapDarkening { get; internal set; }

            public int ShowRateGamePopUp { get; internal set; }

            public int RateGameMaxCount { get; internal set; }

            public int RateGameDelayDays { get; internal set; }

            public int ShowDataCollectionPopUp { get; internal set; }

            public int CleanupEventAfterEndInDays { get; internal set; }

            public bool EnableWhatsNewPopup { get; internal set; }

            public bool StopWhenInterupted { get; internal set; }

            public bool EnableTimeHack { get; internal set; }

            // this is in millis
            public double TolleranceInMillis { get; internal set; }

            // this is in millis
            public double TimeStepInMillis { get; internal set; }

            /// <summary>
            /// Validate logs this when it is negative, as it does RateGameMaxCount and
            /// RateGameDelayDays.
            /// </summary>
            public int FinishTutorialFailSafe { get; internal set; }

            public int WinStreakEventRequiredLevel { get; internal set; }

            public int ProgressEventRequiredLevel { get; internal set; }

            public int CollectionEventRequiredLevel { get; internal set; }

            public bool UseOriginalSkillDisplay { get; internal set; }

            public int BuyBoosterReminderLevelFailedCount { get; internal set; }

            /// <summary>
            /// This is the only long field, parsed as a 64-bit integer, and Validate logs it when
            /// it is negative.
            /// </summary>
            public long AvailableActionPointCost { get; internal set; }


            public bool LimitTeasers { get; internal set; }

            public int NameChangeAllowedInTimePeriod { get; internal set; }

            public int NameChangeHoursLimit { get; internal set; }

            /// <summary>
            /// Validate logs this and NotificationPopupFatigueHours when they are negative.
            /// </summary>
            public int LeaderboardQueryMinutes { get; internal set; }

            public int NotificationPopupFatigueHours { get; internal set; }

            /// <summary>
            /// Filled from the row keyed HourlyRewardsRequiredLevel.
            /// </summary>
            public int HourlyRewardUnlockLevel { get; internal set; }

            public int RefillLivesLevelsPlayed { get; internal set; }
            public int LoseReward { get; internal set; }

            public int CloudQuotaExceededWarningTime { get; internal set; }

            /// <summary>
            /// Filled from the row keyed WelcomeGiftRequiredLevel.
            /// </summary>
            public int WelcomeGiftUnlockLevel { get; internal set; }
            
            /// <summary>
            /// Filled from the row keyed SubscriberIDRequiredLevel.
            /// </summary>
            public int AliasIdInfoShowLevel { get; internal set; }
        }

        /// <summary>
        /// Runs only after every row is parsed, so each check sees the final value. A failed check
        /// is logged, and Config keeps its values whether a check passes or not.
        /// </summary>
        private void Validate()
        {
            // Written as !(x < 0) rather than x >= 0, so NaN also passes: NaN < 0 is false, and
            // its negation is true.
            Log.Assert(!(Config.ConnectionTimeoutInSeconds < 0f), "ConfigDataTable: ConnectionTimeoutInSeconds cannot be lower than 0");
            Log.Assert(Config.RateGameDelayDays >= 0, "ConfigDataTable: RateGameDelayDays cannot be lower than 0");
            Log.Assert(Config.RateGameMaxCount >= 0, "ConfigDataTable: RateGameMaxCount cannot be lower than 0");
            Log.Assert(Config.FinishTutorialFailSafe >= 0, "ConfigDataTable: FinishTutorialFailSafe cannot be lower than 0");
            Log.Assert(Config.AvailableActionPointCost >= 0L, "ConfigDataTable: AvailableActionPointCost cannot be lower than 0");
            Log.Assert(Config.LeaderboardQueryMinutes >= 0, "ConfigDataTable: LeaderboardQueryMinutes cannot be lower than 0");
            Log.Assert(Config.NotificationPopupFatigueHours >= 0, "ConfigDataTable: NotificationPopupFatigueHours cannot be lower than 0");
            // Null, meaning no row was read, passes; a parsed 0 passes, and -1 is logged.
            Log.Assert(Config.AvailableLevels == null || Config.AvailableLevels >= 0, "ConfigDataTable: AvailableLevels cannot be lower than 0");
        }

        /// <summary>
        /// Replaced, not updated, on each refresh, so a reference taken earlier keeps the older
        /// values. It is null until the first refresh.
        /// </summary>
        public ConfigData Config { get; private set; }

        /// <summary>
        /// Rebuilds Config from nothing in two steps: parse every row, then validate the result.
        /// </summary>
        protected override void OnTableRefreshed()
        {
            var rows = AllRows;
            // Assigned before the loop, so while rows are being parsed Config is visible with only
            // some fields set. A row that throws leaves it in that state.
            Config = new ConfigData();
            // Keys match by exact, case-sensitive string comparison, and any key not listed falls
            // through the switch and is ignored. When two rows carry the same key, the later one
            // overwrites the earlier.
            foreach (var row in rows) switch (row.Key) {
                    case "TutorialLevel_SkipExtraStepInGameplayTuto":
                        // Flags are true only for the exact text "1". For example, "1" gives true,
                        // while "0", "true" or " 1" give false. A null value would throw at
                        // ToString.
                        Config.SkipExtraStepInGameplayTuto = row.Value.ToString() == "1";
                        break;
                    case "TutorialLevel_SkipExtraStepInPowerupTuto":
                        Config.SkipExtraStepInPowerupTuto = row.Value.ToString() == "1";
                        break;
                    case "QuestUnlockLevel":
                        // Convert.ToInt32 gives 0 for a null value. For text it throws
                        // FormatException on non-numbers such as "abc" and OverflowException past
                        // the int range, such as "3000000000".
                        Config.QuestUnlockLevel = System.Convert.ToInt32(row.Value);
                        break;
                    case "LastActionPointReminderLevel":
                        Config.LastActionPointReminderLevel = System.Convert.ToInt32(row.Value);
                        break;
                    case "LastActionPointReminderStory":
                        Config.LastActionPointReminderStory = row.Value.ToString();
                        break;
                    case "ABTest_HardTutorial":
                        Config.ABTest_HardTutorial_B = System.Convert.ToInt32(row.Value);
                        break;
                    case "AvailableLevels":
                        // Even a row with a null value makes AvailableLevels non-null, because
                        // Convert.ToInt32(null) returns 0.
                        Config.AvailableLevels = System.Convert.ToInt32(row.Value);
                        break;
                    case "LastAvailableNarrative":
                        Config.LastAvailableNarrative = row.Value.ToString();
                        break;
                    case "EnableCharacterFilter":
                        Config.EnableCharacterFilter = row.Value.ToString() == "1";
                        break;
                    case "ShowCharactersBeforeUnlock":
                        Config.ShowCharactersBeforeUnlock = row.Value.ToString() == "1";
                        break;
                    case "ConnectionTimeoutInSeconds":
                        // Text is parsed with the current culture's number format, so "2.5" reads
                        // as 2.5 only where the decimal separator is a dot.
                        Config.ConnectionTimeoutInSeconds = System.Convert.ToSingle(row.Value);
                        break;
                    case "SingularEnabled":
                        Config.IsSingularEnabled = row.Value.ToString() == "1";
                        break;
                    case "NotificationPopUpUnlockLevel":
                        Config.NotificationPopUpUnlockLevel = System.Convert.ToInt32(row.Value);
                        break;
                    case "NotificationPopUpUnlockLevelAmount":
                        Config.NotificationPopUpUnlockLevelAmount = System.Convert.ToInt32(row.Value);
                        break;
                    case "NotificationPopUpAfterCharacterUnlock":
                        Config.NotificationPopUpAfterCharacterUnlock = row.Value.ToString();
                        break;
                    case "NotificationPopUpAmountAtOutOfLife":
                        Config.NotificationPopUpAmountAtOutOfLife = System.Convert.ToInt32(row.Value);
                        break;
                    case "NotificationPopUpAmountDailyReward":
                        Config.NotificationPopUpAmountDailyReward = System.Convert.ToInt32(row.Value);
                        break;
                    case "LocalNotificationStartTime":
                        Config.LocalNotificationStartTime = System.Convert.ToInt32(row.Value);
                        break;
                    case "LocalNotificationStopTime":
                        Config.LocalNotificationStopTime = System.Convert.ToInt32(row.Value);
                        break;
                    case "DailyRewardsRequiredLevel":
                        Config.DailyRewardRequiredLevel = System.Convert.ToUInt32(row.Value);
                        break;
                    case "LotteryWheelRequiredLevel":
                        Config.LotteryWheelRequiredLevel = System.Convert.ToUInt32(row.Value);
                        break;
                    case "ShopRequiredLevel":
                        Config.ShopRequiredLevel = System.Convert.ToUInt32(row.Value);
                        break;
                    case "RandomBoosterUnlockLevel":
                        Config.RandomBoosterUnlockLevel = System.Convert.ToInt32(row.Value);
                        break;
                    case "InterstitialsUnlockLevel":
                        Config.InterstitialUnlockLevel = System.Convert.ToInt32(row.Value);
                        break;
                    case "EnableMapDarkening":
                        Config.EnableMapDarkening = row.Value.ToString() == "1";
                        break;
                    case "ShowRateGamePopUp":
                        Config.ShowRateGamePopUp = System.Convert.ToInt32(row.Value);
                        break;
                    case "RateGameMaxCount":
                        Config.RateGameMaxCount = System.Convert.ToInt32(row.Value);
                        break;
                    case "RateGameDelayDays":
                        Config.RateGameDelayDays = System.Convert.ToInt32(row.Value);
                        break;
                    case "ShowDataCollectionPopUp":
                        Config.ShowDataCollectionPopUp = System.Convert.ToInt32(row.Value);
                        break;
                    case "CleanupEventAfterEndInDays":
                        Config.CleanupEventAfterEndInDays = System.Convert.ToInt32(row.Value);
                        break;
                    case "EnableWhatsNewPopup":
                        Config.EnableWhatsNewPopup = row.Value.ToString() == "1";
                        break;
                    case "StopWhenInterupted":
                        Config.StopWhenInterupted = row.Value.ToString() == "1";
                        break;
                    case "EnableTimeHack":
                        Config.EnableTimeHack = row.Value.ToString() == "1";
                        break;
                    case "TolleranceInMillis":
                        // Parsed like ConnectionTimeoutInSeconds, with the current culture's
                        // number format; TimeStepInMillis below works the same way.
                        Config.TolleranceInMillis = System.Convert.ToDouble(row.Value);
                        break;
                    case "TimeStepInMillis":
                        Config.TimeStepInMillis = System.Convert.ToDouble(row.Value);
                        break;
                    case "FinishTutorialFailSafe":
                        Config.FinishTutorialFailSafe = System.Convert.ToInt32(row.Value);
                        break;
                    case "WinStreakEventRequiredLevel":
                        Config.WinStreakEventRequiredLevel = System.Convert.ToInt32(row.Value);
                        break;
                    case "ProgressEventRequiredLevel":
                        Config.ProgressEventRequiredLevel = System.Convert.ToInt32(row.Value);
                        break;
                    case "CollectionEventRequiredLevel":
                        Config.CollectionEventRequiredLevel = System.Convert.ToInt32(row.Value);
                        break;
                    case "AvailableActionPointCost":
                        // Convert.ToInt64 accepts values beyond the int range, such as 3000000000,
                        // which Convert.ToInt32 would reject.
                        Config.AvailableActionPointCost = System.Convert.ToInt64(row.Value);
                        break;
                    case "LimitTeasers":
                        Config.LimitTeasers = row.Value.ToString() == "1";
                        break;
                    case "NameChangeAllowedInTimePeriod":
                        Config.NameChangeAllowedInTimePeriod = System.Convert.ToInt32(row.Value);
                        break;
                    case "NameChangeHoursLimit":
                        Config.NameChangeHoursLimit = System.Convert.ToInt32(row.Value);
                        break;
                    case "LeaderboardQueryMinutes":
                        Config.LeaderboardQueryMinutes = System.Convert.ToInt32(row.Value);
                        break;
                    case "NotificationPopupFatigueHours":
                        Config.NotificationPopupFatigueHours = System.Convert.ToInt32(row.Value);
                        break;
                    case "UseOriginalSkillDisplay":
                        Config.UseOriginalSkillDisplay = row.Value.ToString() == "1";
                        break;
                    case "BuyBoosterReminderLevelFailedCount":
                        Config.BuyBoosterReminderLevelFailedCount = System.Convert.ToInt32(row.Value);
                        break;
                    case "HourlyRewardsRequiredLevel":
                        Config.HourlyRewardUnlockLevel = System.Convert.ToInt32(row.Value);
                        break;
                    case "RefillLivesLevelsPlayed":
                        Config.RefillLivesLevelsPlayed = System.Convert.ToInt32(row.Value);
                        break;
                    case "LoseReward":
                        Config.LoseReward = System.Convert.ToInt32(row.Value);
                        break;
                    case "CloudQuotaExceededWarningTime":
                        Config.CloudQuotaExceededWarningTime = System.Convert.ToInt32(row.Value);
                        break;
                    case "WelcomeGiftRequiredLevel":
                        Config.WelcomeGiftUnlockLevel = System.Convert.ToInt32(row.Value);
                        break;
                    case "SubscriberIDRequiredLevel":
                        // The property's name differs from its row key, so a search for the key
                        // leads here and not to the property.
                        Config.AliasIdInfoShowLevel = System.Convert.ToInt32(row.Value);
                        break;
                }

            // Not reached when a conversion above throws, so one bad row also skips every check.
            Validate();
        }

        /// <summary>
        /// Static, so one token-to-index map serves every instance of this table. Its keys pair a
        /// level with a token, and only level 0 is used here.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// An explicit interface implementation, reachable only through an IFastAccess reference.
        /// It writes only into the raw row storage, and Config keeps its parsed values until
        /// OnTableRefreshed runs again.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Levels other than 0 match no case, so their values are dropped without error.
            switch (level){
                case 0: {
                    // For example, token 7 at level 0 is looked up as FastTokenKey(0,7) to find
                    // its slot. A token missing from the map throws KeyNotFoundException.
                    this.protectedCrmData[__FastAccessMap[new FastTokenKey(0,token)]] = value;
                    break;
                }
            }
        }

        /// <summary>
        /// The lottery wheel's rows: the random rewards table's; none while there is no such table.
        /// </summary>
        public IReadOnlyCollection<global::Game.DataTables.LotteryWheel.LotteryWheelData> LotteryWheel => Game.Components.Find.First<RandomRewardsDataTable>()?.LotteryWheelData ?? new List<global::Game.DataTables.LotteryWheel.LotteryWheelData>();

        /// <summary>
        /// A row's value read as text; its text is null when no row holds the key.
        /// </summary>
        public ConfigValue this[string key] => new ConfigValue { strValue = TryGetValue<string>(key) };

        /// <summary>
        /// Wraps one looked-up value. The indexer makes a new instance on each access, so assigning
        /// strValue changes nothing in the table.
        /// </summary>
        public class ConfigValue
        {
            /// <summary>
            /// Null when the key had no row, which callers need to handle before converting the
            /// text.
            /// </summary>
            public string strValue;
        }
    }
}
