using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Game.Components;
using Game.DataTables;
using Game.Scripts.Events;
using Game.Tutorials;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Game.Levels
{
    [ComponentSystem(ComponentSystemCreationMode.WithGameObject)]
    public partial class LevelManager : ComponentSystem, ICanUpdateCurrentLevel, IFastAccess
    {
        [NonSerialized, UseProperty]
        LevelInfo currentLevel;
        
        public LevelLine MainLevelLine => levelLines[LevelType.Main];
        public IReadOnlyDictionary<LevelType, LevelLine> LevelLines => levelLines;
        public LevelInfo CurrentLevel { get => currentLevel; private set => currentLevel = value; }
        public bool IsInMainMenu => currentLevel.IsMainMenu;
        
        public int MainLevelsCompleted => PlayerSave.LevelsCompleted;
        public int TenDailyLevelsCompleted => PlayerSave.TenDailyChallengeSave.AttemptedLevelIndex;
        public int? ConfigAvailableLevelsCount => ConfigDataTable.Config.AvailableLevels;
        public bool AfterHardTutorialLevel { get; private set; }

        /// <summary>
        /// The dirtiness counter of the player's save: how often its data changed.
        /// </summary>
        public ulong levelDirtiness => (ulong)PlayerSave.SaveData.DirtinessCounter;

        /// <summary>
        /// Set when the save turned dirty from clean, so that its data is checked with the server.
        /// </summary>
        public bool DirtinessCheck { get; set; }

        /// <summary>
        /// Whether a level is being played (not the main menu).
        /// </summary>
        public bool IsOperational => currentLevel != null && !currentLevel.IsMainMenu;

        /// <summary>
        /// Called with each tile spawned while a level is played: before and after the board settles.
        /// </summary>
        public Action<Scripts.Tile> OperationalEarlySpawnFunction { get; set; }
        public Action<Scripts.Tile> OperationalLateSpawnFunction { get; set; }
        
        /// <summary>
        /// Only for very internal use of LevelManager!
        /// </summary>
        const string defaultLevelId = "Default";
        const string mainMenuLevelPath = "Levels/MainMenu.level";
        public event EventHandler<SceneLoadEventArgs> SceneLoading;
        public event EventHandler<SceneLoadEventArgs> SceneLoadingFinished;
        public event EventHandler<SceneLoadEventArgs> SceneLoaded;

        public IObservable<SceneLoadEventArgs> WheneSceneLoading { get; private set; }
        public IObservable<SceneLoadEventArgs> WheneSceneLoadingFinished { get; private set; }
        public IObservable<SceneLoadEventArgs> WheneSceneLoaded { get; private set; }
        public IObservable<LevelLineChangeEventArgs> LevelLineChanged => levelLineChanged;
        public IObservable<LevelLine> MainLevelLineChanged => MainLevelLine.WhenChanged;
        public IObservable<int> LevelsCompletedChanged => levelsCompletedChanged;

        private readonly Dictionary<LevelType, LevelLine> levelLines = new Dictionary<LevelType, LevelLine>();
        private readonly Subject<LevelLineChangeEventArgs> levelLineChanged = new Subject<LevelLineChangeEventArgs>();
        private readonly Subject<int> levelsCompletedChanged = new Subject<int>();
        private Lazy<LevelData> defaultLevelData;
        
        PlayerSave PlayerSave => dependencies.Required<PlayerSave>();
        ConfigDataTable ConfigDataTable => dependencies.Required<ConfigDataTable>();
        TutorialManager TutorialManager => dependencies.Required<TutorialManager>();
        LevelChallengeLevelDataTable LevelChallengeLevelDataTable => dependencies.Required<LevelChallengeLevelDataTable>();
        LevelData DefaultLevelData => defaultLevelData.Value;
        
        private readonly Dependencies dependencies = new Dependencies();
        private EventManager eventManager;
        private LevelDataTable levelDataTable;
        private TLELevelDataTable tleLevelDataTable;
        private TenDailyLevelDataTable tenDailyLevelDataTable;

        #pragma warning disable 0414
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        #pragma warning restore 0414

        public LevelManager()
        {
            defaultLevelData = new Lazy<LevelData>(() => levelDataTable.GetLevelData(defaultLevelId));
        }

        public override void OnStart()
        {
            dependencies.Require<PlayerSave>();
            dependencies.Require<ConfigDataTable>();
            dependencies.Require<TutorialManager>();
            
            levelDataTable = dependencies.Required<LevelDataTable>();
            tleLevelDataTable = dependencies.Required<TLELevelDataTable>();
            tenDailyLevelDataTable = dependencies.Required<TenDailyLevelDataTable>();
            eventManager = dependencies.Required<EventManager>();
            levelDataTable.OnRefreshed += LevelDataTableRefreshed;
            tleLevelDataTable.OnRefreshed += TLELevelDataTableRefreshed;
            tenDailyLevelDataTable.OnRefreshed += TenDailyLevelDataTableRefreshed;
            LevelChallengeLevelDataTable.OnRefreshed += LevelChallengeLevelDataTableRefreshed;
            UpdateLevels();
            PostProgressLevelsRefreshed(false);
            UpdateTLELevels();
            UpdateTenDailyLevels();
            UpdatePostProgressLevels(false);
            UpdateLevelChallengeLevels();
            
            WheneSceneLoading = Observable.FromEventPattern<SceneLoadEventArgs>(h => SceneLoading += h, h => SceneLoading -= h).Select(x => x.EventArgs);
            WheneSceneLoadingFinished = Observable.FromEventPattern<SceneLoadEventArgs>(h => SceneLoadingFinished += h, h => SceneLoadingFinished -= h).Select(x => x.EventArgs);
            WheneSceneLoaded = Observable.FromEventPattern<SceneLoadEventArgs>(h => SceneLoaded += h, h => SceneLoaded -= h).Select(x => x.EventArgs);
            WheneSceneLoading.Subscribe(x => eventManager.FireEvent(x));
            WheneSceneLoadingFinished.Subscribe(x => eventManager.FireEvent(x));
            WheneSceneLoaded.Subscribe(x => eventManager.FireEvent(x));
            eventManager.WhenLevelFinished.Subscribe(args => LevelFinished(eventManager, args));
            eventManager.OnGameRestart += ResetSelectedBooster;
            
            MainLevelLine.CurrentLevel = PlayerSave.MainLevelsCompleted + 1;
            ((ICanUpdateCurrentLevel)this).UpdateCurrentLevel();

            PlayerSave.TenDailyChallengeSave.WhenAttemptedLevelIndexChanged.Subscribe(TenDailyLevelsGenerate);
			if(ABTestManager.HasInstance())
				AfterHardTutorialLevel = ABTestManager.Instance.CurrentTestCase.GetPropertyBool("afterHardTutorialLevel");
			else
				AfterHardTutorialLevel = false;
        }

        public override void OnStop()
        {
            levelDataTable.OnRefreshed -= LevelDataTableRefreshed;
            tleLevelDataTable.OnRefreshed -= TLELevelDataTableRefreshed;
            tenDailyLevelDataTable.OnRefreshed -= TenDailyLevelDataTableRefreshed;
            LevelChallengeLevelDataTable.OnRefreshed -= LevelChallengeLevelDataTableRefreshed;
        }

        private async Task LoadScene(string path)
        {
            SceneLoading?.Invoke(this, new SceneLoadEventArgs(currentLevel));
            World.LoadLevel(new LevelArguments(path));
            SceneLoadingFinished?.Invoke(this, new SceneLoadEventArgs(currentLevel));
            SceneLoaded?.Invoke(this, new SceneLoadEventArgs(currentLevel));
        }
        
        private void LevelDataTableRefreshed(object sender, System.EventArgs args)
        {
            UpdateLevels();
        }

        private void TLELevelDataTableRefreshed(object sender, System.EventArgs args)
        {
            UpdateTLELevels();
        }
        
        private void TenDailyLevelDataTableRefreshed(object sender, System.EventArgs args)
        {
            UpdateTenDailyLevels();
        }

        private void PostProgressLevelsRefreshed(bool reset)
        {
            UpdatePostProgressLevels(reset);
            if(reset)
                TutorialManager.SetTutorialFinished("EndlessEarnCoins");
            var missingTutorialProgress = GetMissingProgressLevel(TutorialType.Tutorial10003, TutorialType.Tutorial100003);
            if (missingTutorialProgress < 0)
                return;
            var safeMissingTutorialProgress = Math.Max(1, Math.Min(10, missingTutorialProgress));
            if(TutorialManager.TryGetProceedingTutorials(TutorialType.Tutorial10003 + safeMissingTutorialProgress - 1, false) != null)
                return;
            TutorialManager.TryTriggerTutorial(TutorialType.Tutorial10003 + safeMissingTutorialProgress - 1);
            var safeMissingTutorialProgress2 = safeMissingTutorialProgress % 10 + 1;
            TutorialManager.TryTriggerTutorial(TutorialType.Tutorial10003 + safeMissingTutorialProgress2 - 1);

        }

        /// <summary>
        /// The first post-progress level (1 to 10) whose numbered tutorial is finished in neither
        /// numbering; -1 when each has one finished.
        /// </summary>
        private int GetMissingProgressLevel(TutorialType first, TutorialType firstAlternative)
        {
            var finishedTutorials = TutorialManager.SaveData.FinishedTutorials;
            for (int level = 1; level <= 10; level++)
            {
                if (!finishedTutorials.Contains(TutorialManager.GetTutorialID(first + level - 1))
                    && !finishedTutorials.Contains(TutorialManager.GetTutorialID(firstAlternative + level - 1)))
                    return level;
            }
            return -1;
        }

        private void LevelChallengeLevelDataTableRefreshed(object sender, System.EventArgs args)
        {
            UpdateLevelChallengeLevels();
        }
        
        private void ResetSelectedBooster(GameRestartEventArgs arg)
        {
            var initialLevelLineCurrentLevel = levelLines[LevelType.Main].CurrentLevel;
            if ((initialLevelLineCurrentLevel == PlayerSave.MainLevelsCompleted + 1)
                && !( arg.ExitType == ExitType.Restart || arg.ExitType == ExitType.Next))
                PlayerSave.PreLevelBoosters?.Clear();
        }

        private void UpdateLevels()
        {
            var initialLevelLineCurrentLevel = levelLines.GetValueOrDefault(LevelType.Main) is LevelLine levelLine ? levelLine.CurrentLevel : int.MaxValue;
            var usedLevelNames = new List<string>();
            
            //mainmenu
            var mainMenuLevel = levelDataTable.GetLevelData("MainMenu");
            levelLines[LevelType.MainMenu] = new LevelLine(LevelType.MainMenu, new[] { mainMenuLevel }, PlayerSave.SaveData);
            
            //progress
            var progressLevels = levelDataTable.Levels;
            var progressLevel = MainLevelsCompleted + 1;
            usedLevelNames.AddRange(progressLevels.Select(x => x.Id));
            levelLines[LevelType.Main] = new LevelLine(LevelType.Main, progressLevels, PlayerSave.SaveData);

            {
                //endless
                var availableLevels = ConfigDataTable.Config.AvailableLevels;
                var generateRandomLevels = availableLevels.HasValue;
                var endlessLevels = generateRandomLevels
                    ? GetRandomLevels(levelDataTable.GetEndlessLevels(true)
                        .Where(x => !usedLevelNames.Contains(x.Id)) //not already in progress levels dont select
                        .OrderBy(x => x.Id),
                        availableLevels ?? 0,
                        usedLevelNames)
                    : levelDataTable.GetEndlessLevels().Where(x => !usedLevelNames.Contains(x.Id)).ToList();
                usedLevelNames.AddRange(endlessLevels.Select(x => x.Id));
                levelLines[LevelType.Random] = new LevelLine(LevelType.Random, endlessLevels, PlayerSave.SaveData);
            }

            bool forceInvokeEvent = progressLevel != initialLevelLineCurrentLevel;
            if (currentLevel != null
                && currentLevel.IsProgress
                && !progressLevels.Any(x => x.Id == currentLevel.Data.Id))
            {
                if(!IsOperational)
                    ((ICanUpdateCurrentLevel)this).UpdateCurrentLevel();
                else if (IsOperational)
                    DialogManager.GetInstance().StackBackgroundScene(new ChangeModeDialog());
                forceInvokeEvent = true;
            }

            InvokeLevelLineChanged(LevelType.Main);
            if (forceInvokeEvent)
                eventManager.FireEvent(new StaticLevelExplorerChanged());    
        }

        private void UpdateTLELevels()
        {
            var tleLevels = tleLevelDataTable.Levels;
            levelLines[LevelType.TimeLimited] = new LevelLine(LevelType.TimeLimited, tleLevels, PlayerSave.SaveData);
            levelLines[LevelType.TimeLimited].CurrentLevel = PlayerSave.TLESave.AttemptedLevelIndex + 1;
            InvokeLevelLineChanged(LevelType.TimeLimited);
        }
        
        public void UpdateTenDailyLevels()
        {
            var tenDailySave = PlayerSave.TenDailyChallengeSave;
            var levels = tenDailyLevelDataTable.Levels.ToList();
            levelLines[LevelType.TenDailyChallenge] = new LevelLine(LevelType.TenDailyChallenge,
                levels,
                PlayerSave.SaveData);
            
            if (tenDailySave.AttemptedLevelIndex + 1 >= levels.Count)
            {
                GenerateTenDailyChallengeLevel(levels, tenDailySave);
                tenDailyLevelDataTable.RefreshTable();
                levels = tenDailyLevelDataTable.Levels.ToList();
            }

            levelLines[LevelType.TenDailyChallenge] = new LevelLine(LevelType.TenDailyChallenge,
                levels,
                PlayerSave.SaveData);
        }

        private void UpdatePostProgressLevels(bool reset)
        {
            var postProgressLevels = levelDataTable.GetEndlessLevels();
            levelLines[LevelType.PostProgress] = new LevelLine(LevelType.PostProgress, postProgressLevels, PlayerSave.SaveData);
            if (reset)
                levelLines[LevelType.PostProgress].CurrentLevel = 1;
            InvokeLevelLineChanged(LevelType.PostProgress);
        }
        
        private void UpdateLevelChallengeLevels()
        {
            var levelChallengeLevelNames = PlayerSave.LevelChallengeSave.ActiveLevelNames;
            var levelData = levelChallengeLevelNames.Select(LevelChallengeLevelDataTable.GetLevelChallengeLevelData);
            levelLines[LevelType.LevelSpecific] = new LevelLine(LevelType.LevelSpecific, levelData, PlayerSave.SaveData);
            InvokeLevelLineChanged(LevelType.LevelSpecific);
        }

        private void GenerateTenDailyChallengeLevel(IEnumerable<LevelData> usedLevels, TenDailyChallengeSave tenDailySave)
        {
            const string id = "id";
            const string path = "Path";
            
            var usedLevelPaths = new HashSet<string>(usedLevels.Select(l => l.Json.FilePath));
            var candidates = levelDataTable.Levels
                .Where(x => !usedLevelPaths.Contains(x.Json.FilePath)).ToList();
            // Every level is in the line already: there is none to draw.
            if (candidates.Count == 0)
                return;
            var selectedCandidate = candidates[Random.Range(0, candidates.Count)];
            var newJson = new JsonFile {data = new Dictionary<string, Dictionary<string, string>>{{id, selectedCandidate.Json.data[id]}, { path, selectedCandidate.Json.data[path] }}};
            
            #if UNITY_EDITOR
            var fileCrmChanger = new CRMTableChanger<FileCRMScriptableObject>
            {
                Get = x => x.File, Set = (x, y) => x.File = y, Identifier = () => tenDailyLevelDataTable.GetApplicableList().FirstOrDefault(x => x.File.name == "TenDailyChallenge.level")
            };
            var idCrmChanger = new CRMTableChanger<IDCRMScriptableObject>
            {
                Get = x => x.ID, Set = (x, y) => x.ID = y, Identifier = () => tenDailyLevelDataTable.GetApplicableList().FirstOrDefault(x => x.File.name == "TenDailyChallenge.level")
            };
            CRMHelper.UpdateAllData(fileCrmChanger, CRMHelper.ObjectToEnumerable);
            CRMHelper.UpdateAllData(idCrmChanger, x => new[] { new CRMTableFieldChanger { Data = x.Data, Identifier = x.Identifier, Name = x.Name, Table = x.Table, Value = newJson.data[id].Keys.First() } });

            UnityEditor.AssetDatabase.Refresh();
            #endif
        }

        /// <summary>
        /// Draws count levels at random from the candidates not in usedLevelNames, each at most
        /// once; fewer when there are fewer candidates.
        /// </summary>
        private List<LevelData> GetRandomLevels(IEnumerable<LevelData> candidates, int count, List<string> usedLevelNames)
        {
            var pool = candidates.Where(level => !usedLevelNames.Contains(level.Id)).ToList();
            var levels = new List<LevelData>();
            while (levels.Count < count && pool.Count > 0)
            {
                var index = Random.Range(0, pool.Count);
                levels.Add(pool[index]);
                pool.RemoveAt(index);
            }
            return levels;
        }

        /// <summary>
        /// The ten daily challenge moved on to another level: its line is built again.
        /// </summary>
        private void TenDailyLevelsGenerate(int attemptedLevelIndex)
        {
            UpdateTenDailyLevels();
        }

        private void InvokeLevelLineChanged(LevelType levelType)
        {
            levelLineChanged.OnNext(new LevelLineChangeEventArgs(levelType, levelLines[levelType]));
            ((ICanUpdateCurrentLevel)this).UpdateCurrentLevel();
        }
        
        void ICanUpdateCurrentLevel.UpdateCurrentLevel()
        {
            if(levelLines.GetValueOrDefault(LevelType.PostProgress) is LevelLine postProgressLevelLine
                && (postProgressLevelLine.CurrentLevel > 1 || MainLevelLine.CurrentLevel == MainLevelLine.LevelCount))
                currentLevel = postProgressLevelLine.CurrentInfo;
            else
                currentLevel = levelLines.Values
                    .Where(x => x.IsCurrentLevelUnlocked)
                    .OrderByDescending(x => (int)x.LevelType)
                    .Select(x => x.CurrentInfo)
                    .FirstOrDefault();
        }

        private void LevelFinished(object sender, LevelFinishedEventArgs args)
        {
            if(args.LevelInfo.Type == LevelType.LevelSpecific)
                return;
            levelLines[args.LevelInfo.Type].LevelFinished(args);
            // The ten daily challenge follows the daily level played, as the TLE save does its own.
            if (args.LevelInfo.Type == LevelType.TenDailyChallenge)
                PlayerSave.TenDailyChallengeSave.AttemptedLevelIndex = args.LevelInfo.Number - 1;
            ((ICanUpdateCurrentLevel)this).UpdateCurrentLevel();
        }
        
        internal void ForceSetLevelsCompleted(int value)
        {
            var playerSave = dependencies.Required<PlayerSave>();
            var oldValue = playerSave.LevelsCompleted;
            if (oldValue == value)
                return;
            
            playerSave.LevelsCompleted = value;
            playerSave.MainLevelsCompleted = value;
            playerSave.TLESave.AttemptedLevelIndex = value - 1;
            
            levelsCompletedChanged.OnNext(value);
            eventManager.FireEvent(new LevelsCompletedChangedEventArgs { LevelsCompletedBefore = oldValue, LevelsCompleted = value});   
        }

        /// <summary>
        /// The player's lives of a type: the economy's balance of that currency.
        /// </summary>
        public uint GetPlayerLives(CurrencyType lifeType) =>
            (uint)dependencies.Required<Economy>().GetBalance(lifeType);

        public void SetPlayerLives(CurrencyType lifeType, long lives) => dependencies.Required<Economy>().SetBalance(lifeType, lives);

        /// <summary>
        /// The player's data of a currency: its table row's limits with the player's amount.
        /// </summary>
        public CurrencyData GetPlayerCurrencyData(CurrencyType currency)
        {
            var row = dependencies.Required<EconomyDataTable>().CurrenciesData[currency];
            return new CurrencyData { Id = currency, MaxLimit = row.Limit, GenerationTime = row.RegenerationTime, Amount = GetPlayerLives(currency) };
        }

        /// <summary>
        /// Infinite lives are counted in minutes: the time is added to that currency.
        /// </summary>
        public void AddInfiniteLives(CurrencyType lifeType, TimeSpan time) => dependencies.Required<Economy>().Gain(lifeType, (long)time.TotalMinutes);

        /// <summary>
        /// The level manager of the running world.
        /// </summary>
        public static LevelManager Instance => Find.First<LevelManager>();

        /// <summary>
        /// Puts the line of that name on the level given; notify tells the line's listeners.
        /// </summary>
        public void ChangeLevelLine(string lineName, int level, bool force, bool notify)
        {
            var line = levelLines.Values.FirstOrDefault(levelLine => levelLine.Name == lineName);
            if (line == null || (!force && line.CurrentLevel == level))
                return;
            line.CurrentLevel = level;
            if (notify)
                InvokeLevelLineChanged(line.LevelType);
        }

        /// <summary>
        /// Puts the campaign's line of that name (an event's) among the lines, in place of the
        /// one of its type; notify tells the lines' listeners.
        /// </summary>
        public void AddLevelLine(string lineName, bool notify)
        {
            var line = dependencies.Required<CampaignDataTable>().LevelLines.FirstOrDefault(levelLine => levelLine.Name == lineName);
            if (line == null)
                return;
            levelLines[line.LevelType] = line;
            if (notify)
                InvokeLevelLineChanged(line.LevelType);
        }

        /// <summary>
        /// The highest powerup power a cluster may have to be offered on the current level.
        /// </summary>
        public int CurrentPowerupPower { get; set; }

        /// <summary>
        /// Loads the main menu's scene; the scene events tell the listeners, then the main menu is
        /// entered.
        /// </summary>
        public async Task ReturnToMainMenu()
        {
            await LoadScene(mainMenuLevelPath);
            eventManager.OnEnterMainMenu?.Invoke(new EnterMainMenuEventArgs(true));
        }
    }

    public class SceneLoadEventArgs : ReactEventArgs {
        public SceneLoadEventArgs(LevelInfo levelInfo) {
            LevelInfo = levelInfo;
        }

        public LevelInfo LevelInfo {get;}

        public LevelInfo Level => LevelInfo;
    }
}
