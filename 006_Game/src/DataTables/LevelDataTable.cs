/*
 * Builds the game's level data from CRM tables and publishes it as properties. RefreshLevelData
 * runs on start, on Reload and, through Timeline.Delayed, after each table refresh. It calls
 * InitLevels, which loads the levels and post-progress patterns, adds location data, may put
 * tutorial levels first, applies level overrides and passes the result to GameLevelData.
 * InitLevels then loads the reward pools and builds the post-progress dictionaries. In those
 * dictionaries the "" key holds stationary-map entries made from patterns that list their levels,
 * and other keys are table names. OnRefreshed fires after every rebuild, and Query and the getters
 * read the rebuilt properties.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.DataTables;
using Game.Rewards;
using Game.Tutorials;
using Newtonsoft.Json;
using Ixtarex.CaptainPlanet;
using Ixtarex.Logs;
using Ixtarex.Util;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;
using System.Linq;

namespace Game.DataTables
{
    [Component("DataTables/LevelDataTable", true)]
    public class LevelDataTable : CrmTableComponent
    {
        /// <summary>
        /// The final level list: the loaded levels, with tutorial levels in front when they apply
        /// and override entries swapped in. It is null from a table refresh until the delayed
        /// rebuild runs, so GetLevelData returns null in that window.
        /// </summary>
        public List<LevelData> Levels { get; private set; }
        public List<PostProgressPatternData> PostProgressPatterns { get; private set; }
        /// <summary>
        /// Each entry replaces the Levels entry of the same Id when OverrideLevels runs.
        /// </summary>
        public List<LevelData> OverriddenLevels { get; private set; }
        /// <summary>
        /// Keyed as in the reward pool table. When a load fails, the error is logged and the
        /// previous value stays.
        /// </summary>
        public Dictionary<string, List<RewardPoolData>> RewardPools { get; private set; }
        public List<RewardPoolData> RewardLosses { get; private set; }
        public List<RewardPoolData> RewardAllLevelsComplete { get; private set; }
        /// <summary>
        /// Key "" holds one synthesized level per pattern that lists its levels directly; every
        /// other key is a pattern's LevelsTable name.
        /// </summary>
        public Dictionary<string, List<LevelData>> PostProgressLevels { get; private set; }
        /// <summary>
        /// Key "" holds the pools built alongside the "" levels, kept only when a level there has
        /// the same Id; every other key is a pattern's RewardPoolsTable name.
        /// </summary>
        public Dictionary<string, List<RewardPoolData>> PostProgressRewardPools { get; private set; }

        /// <summary>
        /// Raised at the end of each RefreshLevelData, after InitLevels has finished.
        /// </summary>
        public event System.EventHandler OnRefreshed;

        private TutorialABTestVersion? tutorialVersion;
        
        /// <summary>
        /// Optional tables: when either cannot be loaded, its list is set empty, with nothing
        /// logged.
        /// </summary>
        private static string RewardLossesTableName = "reward-losses";
        private static string RewardAllLevelsCompleteTableName = "reward-all-levels-complete";

        public override void OnStart()
        {
            base.OnStart();
            RefreshLevelData();
        }

        public void Reload()
        {
            Levels = null;
            RefreshLevelData();
        }

        /// <summary>
        /// Clears the level lists at once but rebuilds them later through Timeline.Delayed, so
        /// readers of Levels see null until then; RewardPools and the post-progress dictionaries
        /// keep their old values meanwhile.
        /// </summary>
        protected override void OnTableRefreshed()
        {
            Levels = null;
            PostProgressPatterns = null;
            OverriddenLevels = null;
            Timeline.Delayed(RefreshLevelData);
        }

        /// <summary>
        /// Overrides are applied in list order, and each replaces the slot with its Id, so when two
        /// overrides share an Id the later one ends up in Levels.
        /// </summary>
        public void OverrideLevels()
        {
            //levels with the same ID will override the other 
            if (OverriddenLevels == null || OverriddenLevels.Count == 0)
                return;

            for (int i = 0; i < OverriddenLevels.Count; i++)
            {
                LevelData overriddenLevel = OverriddenLevels[i];
                OverrideLevel(overriddenLevel);
            }
        }
        /// <summary>
        /// Replaces only the first Levels entry with a matching Id, then stops; with no match it
        /// only logs a warning naming the configured override window.
        /// </summary>
        void OverrideLevel(LevelData overriddenLevel)
        {
            for (int i = 0; i < Levels.Count; i++)
            {
                LevelData level = Levels[i];
                
                if (overriddenLevel.Id != level.Id)
                    continue;
                
                Levels[i] = overriddenLevel;
                return;
            }
            
            Log.Warning("Trying to override level with id: " + overriddenLevel.Id + " but level not found\nConfigured only for: "+Config.LevelOverride.LevelOverrideStartTime+"--"+Config.LevelOverride.LevelOverrideEndTime);
        }

        private void Validate()
        {
        }

        /// <summary>
        /// Steps run in a fixed order: the location and wildcard pass, tutorial insertion,
        /// overrides, then the hand-off to GameLevelData. Tutorial and override entries are added
        /// after that pass, so they keep whatever Location and OriginalId they already carry.
        /// </summary>
        public void InitLevels(TutorialABTestVersion? tutorialVersion)
        {
            // Level and PostProgress completely loading the tables now
            if (!GameLevelDataLoader.LoadFromCrmTable(JsonData.Tables.Levels, out List<LevelData> levelDatas))
            {
                Levels = levelDatas;
                Log.Warning("[LevelDataTable] RefreshLevelData - Failed to load from CrmTable");
            }
            // A failed load is only logged; the loader's output is kept either way.
            Levels = levelDatas;

            if (!GameLevelDataLoader.LoadFromCrmTable(JsonData.Tables.PostProgressUnlocks, out List<PostProgressPatternData> postProgressData))
            {
                PostProgressPatterns = postProgressData;
                Log.Warning("[LevelDataTable] RefreshLevelData - Failed to load PostProgress CrmTable");
            }
            PostProgressPatterns = postProgressData;

            // Counted before tutorial levels are inserted, so only table levels without a
            // RewardPoolsTable count: 50 rows, 3 of them naming a pool table, give 47.
            int officialLevelCount = Levels.FindAll(level => level.RewardPoolsTable == null).Count;

            LevelLocationDataTable locationTable = Game.Components.Find.First<LevelLocationDataTable>();
            Levels.ForEach(level =>
            {
                // A row in LevelLocationDataTable wins over the level's own Location; with no row,
                // the level keeps its own, or gets the origin when it has none.
                LevelLocationTableData locationData = locationTable.GetTableData(level.Id);
                if (locationData != null)
                {
                    level.Location = locationData.Location;
                }
                else if (level.Location == null)
                {
                    level.Location = new Vector3(0,0,0);
                }
                level.Location = level.Location ?? new Vector3(0,0,0);
                // Set to null for levels without a location row.
                level.PointOfInterestName = locationData?.PointOfInterest;
                // Records the Id as loaded, before wildcard expansion and before any override.
                level.OriginalId = level.Id;
                level.ExpandWildCards(WildcardExpander.Instance);
            });

            bool hasTutorial = false;
            // Any non-null version loads the V2 tutorial data. Its levels go in front only when
            // TutorialWithoutLevel is null, and hasTutorial tells GameLevelData whether that
            // happened.
            if(tutorialVersion != null)
            {
                var tutorialDataTable = Game.Components.Find.First<TutorialDataTable>();
                TutorialData tutorData = tutorialDataTable.GetCurrentVersionData(TutorialABTestVersion.V2);
                if(tutorData.TutorialWithoutLevel == null)
                {
                    Levels.InsertRange(0, tutorData.Levels);
                    hasTutorial = true;
                }
            }

            // Runs after tutorial insertion, so override entries can also replace tutorial levels
            // by Id.
            OverrideLevels();

            // GameLevelData receives the list with tutorial levels and overrides already in place,
            // plus the count of official levels.
            GameLevelData.Instance.InitLevels(Levels, postProgressData, officialLevelCount, hasTutorial);

            // Rewards
            if (TryLoadOrderedDict(JsonData.Tables.RewardPool, out Dictionary<string, List<List<RewardData>>> pools))
                RewardPools = ConvertRewardPoolsFormat(pools);
            else Log.Error("[LevelDataTable] RefreshLevelData - Failed to load RewardPools");

            if(TryLoadList(RewardLossesTableName, out List<List<RewardData>> rewardLosses))
            {
                RewardLosses = ConvertRewardPoolFormat(rewardLosses);
            }
            else
            {
                RewardLosses = new List<RewardPoolData>();
            }

            if(TryLoadList(RewardAllLevelsCompleteTableName, out List<List<RewardData>> allComplete))
            {
                RewardAllLevelsComplete = ConvertRewardPoolFormat(allComplete);
            }
            else
            {
                RewardAllLevelsComplete = new List<RewardPoolData>();
            }

            // Post progress levels and reward pools
            var postProgressLevelsTempDict = new Dictionary<string, List<LevelData>>();
            var postProgressRewardPoolsTempDict = new Dictionary<string, List<RewardPoolData>>();

            // Scratch lists from ListPool for the stationary-map levels and pools, borrowed for
            // the span of this block.
            using (var postProgressStationaryMapLevelsMt = ListPool<LevelData>.Borrow())
            using (var postProgressStationaryRewardPoolsMt = ListPool<RewardPoolData>.Borrow())
            {
                var postProgressStationaryMapLevels = postProgressStationaryMapLevelsMt.Instance;
                var postProgressStationaryRewardPools = postProgressStationaryRewardPoolsMt.Instance;

                // A pattern that lists Levels becomes one stationary-map level plus its pool. A
                // pattern with an empty list has its LevelsTable and RewardPoolsTable loaded whole
                // instead.
                foreach (PostProgressPatternData postProgressData0 in postProgressData)
                {
                    var levelsJyro = postProgressData0.Levels.ToList();
                    List<List<RewardData>> postProgressJyroRewardPoolData = null;
                    
                    if (!TryLoadList(postProgressData0.RewardPoolsTable, out postProgressJyroRewardPoolData))
                        Log.Error("[LevelDataTable] RefreshLevelData - Failed to load RewardPools for PostProgress: " + postProgressData0.Name);
                    
                    if (levelsJyro.Any())
                    {
                        var extendedLevelList = new List<LevelData>();
                        var level = new LevelData();
                        // Only the first listed id is used. Levels ["rt_a", "b"] give Id and Name
                        // "rt_a" with ShowOnStationaryMap false, since any id starting with "rt_"
                        // is hidden there.
                        level.Id = levelsJyro.FirstOrDefault().ToString();
                        level.Name = levelsJyro.FirstOrDefault().ToString();
                        level.ShowOnStationaryMap = level.Id.StartsWith("rt_")? false : true;
                        level.FriendlyId = level.Name;
                        extendedLevelList.Add(level);
                        postProgressStationaryMapLevels.AddRange(extendedLevelList);
                        
                        var extendedRewardPoolList = new List<RewardPoolData>();
                        var rewardData = new RewardPoolData();
                        // Uses only the first row of the pattern's pool table, and only when that
                        // table loaded with a non-empty first row; otherwise the pool starts
                        // blank.
                        if (postProgressJyroRewardPoolData != null && postProgressJyroRewardPoolData.Count > 0 && postProgressJyroRewardPoolData[0].Count > 0)
                        {
                            rewardData = ConvertRewardPoolFormat(postProgressJyroRewardPoolData)[0];
                        }
                        // The pool takes the level's id, which the "" filter below matches on;
                        // milestone settings are copied from the pattern.
                        rewardData.Id = levelsJyro.FirstOrDefault().ToString();
                        rewardData.MilestoneReward = new MilestoneReward();
                        rewardData.MilestoneReward.RewardsType = postProgressData0.MilestoneRewards.RewardsType;
                        rewardData.MilestoneReward.MilestoneRewardsTable = postProgressData0.MilestoneRewards.MilestoneRewardsTable;
                        
                        extendedRewardPoolList.Add(rewardData);
                        postProgressStationaryRewardPools.AddRange(extendedRewardPoolList);
                    }
                    else
                    {
                        // A failed levels load is only logged; the levels are stored only if the
                        // pool table then loads.
                        if (!TryLoadList(postProgressData0.LevelsTable, out List<LevelData> postProgressLevelData))
                            Log.Error("[LevelDataTable] RefreshLevelData - Failed to load Levels for PostProgress: " + postProgressData0.Name);
                        

                        if (TryLoadOrderedDict(postProgressData0.RewardPoolsTable, out Dictionary<string, List<List<RewardData>>> postProgressRewardPoolData))
                        {
                            // Add throws when two patterns name the same LevelsTable, and the Add
                            // below throws when two name the same RewardPoolsTable.
                            postProgressLevelsTempDict.Add(postProgressData0.LevelsTable, postProgressLevelData);

                            Dictionary<string, List<RewardPoolData>> postProgressRewardData =
                                ConvertRewardPoolsFormat(postProgressRewardPoolData);

                            // Only the pool under key "" is kept; a pool table without that key
                            // makes the indexer throw KeyNotFoundException.
                            postProgressRewardPoolsTempDict.Add(postProgressData0.RewardPoolsTable, postProgressRewardData[""]);
                        }
                        else
                        {
                            Log.Error("[LevelDataTable] RefreshLevelData - Failed to load RewardPools for PostProgress: " + postProgressData0.Name);
                        }
                    }
                }

                // Stationary entries go under "", then each table-loaded list goes under its own
                // table name.
                PostProgressLevels =
                    new Dictionary<string, List<LevelData>> {{"", postProgressStationaryMapLevels}};

                foreach (KeyValuePair<string, List<LevelData>> levelData in postProgressLevelsTempDict)
                {
                    PostProgressLevels.Add(levelData.Key, levelData.Value);
                }

                // Keeps a stationary pool only when a "" level shares its Id.
                PostProgressRewardPools = new Dictionary<string, List<RewardPoolData>>
                {
                    {
                        "", Filter(postProgressStationaryRewardPools, poolData =>
                            PostProgressLevels[""].Exists(level => level.Id == poolData.Id))
                    }
                };

                foreach (KeyValuePair<string, List<RewardPoolData>> rewardPoolData in postProgressRewardPoolsTempDict)
                {
                    PostProgressRewardPools.Add(rewardPoolData.Key, rewardPoolData.Value);
                }
            }
        }

        /// <summary>
        /// Loads the named table's rows into a list, or a table of pools by key (each pool its
        /// rows of cells); false, with an empty one, when the table can't be loaded.
        /// </summary>
        private static bool TryLoadList<T>(string tableName, out List<T> rows) => GameLevelDataLoader.LoadFromCrmTable(tableName, out rows);

        /// <summary>
        /// Same loader as TryLoadList, asked for pools keyed by name, each pool a list of rows.
        /// </summary>
        private static bool TryLoadOrderedDict(string tableName, out Dictionary<string, List<List<RewardData>>> pools) => GameLevelDataLoader.LoadFromCrmTable(tableName, out pools);

        /// <summary>
        /// Each row of a pool table (its reward's id, then its amount) as a reward pool entry.
        /// </summary>
        private static List<RewardPoolData> ConvertRewardPoolFormat(List<List<RewardData>> rows) =>
            rows.Select(row => new RewardPoolData(row[0].ToString(), System.Convert.ToInt32(row[1].Value))).ToList();

        /// <summary>
        /// Keeps each key and converts its rows as ConvertRewardPoolFormat does: key "x" with row
        /// ["gems", 25] becomes "x" mapped to one RewardPoolData("gems", 25).
        /// </summary>
        private static Dictionary<string, List<RewardPoolData>> ConvertRewardPoolsFormat(Dictionary<string, List<List<RewardData>>> pools) =>
            pools.ToDictionary(pool => pool.Key, pool => ConvertRewardPoolFormat(pool.Value));

        /// <summary>
        /// Returns a new list of the matching items in their order, leaving the input unchanged.
        /// </summary>
        private static List<T> Filter<T>(List<T> items, System.Predicate<T> keep) => items.FindAll(keep);

        /// <summary>
        /// The level of that id, or null when the table has none.
        /// </summary>
        public LevelData GetLevelData(string id) => Levels?.FirstOrDefault(level => level.Id == id);

        /// <summary>
        /// The endless (post-progress) levels: those of the stationary map, or with allTables those
        /// of every post-progress table.
        /// </summary>
        public List<LevelData> GetEndlessLevels(bool allTables = false) =>
            allTables ? PostProgressLevels.Values.SelectMany(levels => levels).ToList() : PostProgressLevels[""];

        /// <summary>
        /// Asks the tutorial A/B table for the current version, rebuilds through InitLevels and
        /// Validate, then raises OnRefreshed.
        /// </summary>
        public void RefreshLevelData()
        {
            TutorialABTestVersion? currentVersion =
                Game.Components.Find.First<TutorialABTestVersioningDataTable>()
                    .GetCurrentVersion(TutorialABTestVersion.V2);
            InitLevels(currentVersion);
            Validate();
            // Copies the delegate first, so the null check and the call see the same handler list.
            var handler = OnRefreshed;
            if (handler != null) handler(this, new System.EventArgs());

        }

        /// <summary>
        /// Runs a named query over the post-progress rows (the levels of every post-progress
        /// table, or their reward pools): each row whose id equals one condition's value goes to
        /// onRow, in the table's order. The rows hold the properties the generators would give.
        /// </summary>
        public void Query<T>(string query, QueryCondition[] conditions, System.Action<object> onRow, Dictionary<string, System.Func<T, object>> propertyGenerators)
        {
            // The GetPostProgressLevels query reads the levels of all post-progress tables; any
            // other query name reads every post-progress reward pool.
            var rows = query == Tables.GameEventTables.Queries.GetPostProgressLevels
                ? GetEndlessLevels(true).Select(level => (level.Id, (object)level))
                : PostProgressRewardPools.Values.SelectMany(pools => pools).Select(pool => (pool.Id, (object)pool));
            // A row is passed on once even when several conditions match it. Equals compares a
            // condition's value to the string id, so a value of 5 never matches the id "5".
            foreach (var (id, row) in rows)
                if (conditions.Any(condition => Equals(condition.Value, id)))
                    onRow?.Invoke(row);
        }

        /// <summary>
        /// One cell of a reward pool table's row: a row is the reward's id and its amount.
        /// </summary>
        [JsonConverter(typeof(Converter))]
        public class RewardData
        {
            /// <summary>
            /// Holds whatever scalar the JSON cell had: a string, number, bool or null.
            /// </summary>
            public RewardData(object value)
            {
                Value = value;
            }

            public object Value { get; }

            /// <summary>
            /// Invariant culture keeps 1.5 as "1.5" whatever the locale; a null Value gives an
            /// empty string.
            /// </summary>
            public override string ToString() => System.Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);

            private class Converter : JsonConverter<RewardData>
            {
                /// <summary>
                /// Reads one token. Arrays and objects are not JValue, so they give a RewardData
                /// whose Value is null.
                /// </summary>
                public override RewardData ReadJson(JsonReader reader, System.Type objectType, RewardData existingValue, bool hasExistingValue, JsonSerializer serializer) =>
                    new RewardData((Newtonsoft.Json.Linq.JToken.Load(reader) as Newtonsoft.Json.Linq.JValue)?.Value);

                /// <summary>
                /// Writes the bare value, so a cell round-trips as the same scalar.
                /// </summary>
                public override void WriteJson(JsonWriter writer, RewardData value, JsonSerializer serializer) =>
                    serializer.Serialize(writer, value.Value);
            }
        }
    }
}
