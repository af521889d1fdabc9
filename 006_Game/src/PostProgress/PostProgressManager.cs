/*
 * Keeps the list of post-progress levels and their reward pools, and asks the server for more
 * levels when the player runs out. OnStart loads the levels whose IDs are in the save from the
 * level table, along with their reward pools. It then subscribes to four events: level-line
 * changes, connection changes, entering the main menu and level finish. Each of these can start a
 * request once the player is online, in the MayNeedNewLevels state, and no request is already
 * running. A reply replaces the in-memory levels, adds the new IDs to the save and reloads the
 * pools. The save data is state shared by all these paths, and levelDataTable is only set by
 * OnStart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using Game.Components;
using Game.DataTables;
using Game.Online;
using Game.SaveData;
using Game.Scripts.Events;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json;
using Game.Levels;
using Game.Utils;
using static Game.Levels.LevelLine;

namespace Game.PostProgress
{
    [FastAccessContainer]
    public class PostProgressManager : PermanentComponent<PostProgressLevelsSaveData>, IFastAccess
    {
        [FastAccessProperty(-1256753042)]
        public PostProgressState PostProgressState
        {
            // Only writes through to the save; code that needs to read the state goes through
            // MayNeedNewLevels.
            set => Save.PostProgressState = value;
        }

        [FastAccessProperty(-1646363985)]
        public bool HasNewLevels { private get; set; }

        [FastAccessProperty(-1428821647)]
        public List<LevelData> PostProgressLevels { get; private set; }

        [FastAccessProperty(805258237)]
        public Dictionary<LevelData, List<RewardPoolData>> RewardPools { get; private set; }

        [FastAccessProperty(-1222568226)]
        public bool MayNeedNewLevels => Save.PostProgressState == PostProgressState.MayNeedNewLevels;

        private LevelDataTable levelDataTable;

        [FastAccessProperty(1283012004)]
        public bool CanGetNewLevels =>
            Find.First<EasyOnlineComponent>().ConnectionStatus == EasyOnlineComponent.EConnectionStatus.ONLINE;

        private LevelManager LevelManager => Find.First<LevelManager>();
        private LevelLine LevelLine => LevelManager.MainLevelLine;
        private PostProgressLevelsSaveData Save => SaveData;

        /// <summary>
        /// Stays true while a request is awaited, so further triggers in that time send nothing.
        /// </summary>
        private bool gettingNewLevels;

        private IDisposable disposables;

        public override void OnStart()
        {
            base.OnStart();
            // A negative count skips the table lookup, the loading and every subscription, so
            // disposables stays null; OnStop copes with that through its null check.
            if (Save.PostProgressLevelsCount < 0)
            {
                return;
            }

            levelDataTable = Find.First<LevelDataTable>();
            LoadPostProgressLevels();

            // The later subscriptions are added to this by ref, so one Dispose in OnStop releases
            // them all.
            disposables = LevelManager.LevelLineChanged.Subscribe(OnLevelLineChanged);

            Find.First<EasyOnlineComponent>()
                .WhenConnectionStatusChanged
                .Subscribe(OnConnectionStatusChanged)
                .AddTo(ref disposables);

            Find.First<EventManager>().OnEnterMainMenu += OnEnterMainMenu;
            Disposable.Create(() => Find.First<EventManager>().OnEnterMainMenu -= OnEnterMainMenu)
                .AddTo(ref disposables);

            // Wraps the handler to fit the stream's single-argument callback; the sender passed is
            // always this component.
            Find.First<EventManager>().WhenLevelFinished.Subscribe(args => OnLevelFinished(this, args)).AddTo(ref disposables);
        }

        public override void OnStop()
        {
            disposables?.Dispose();
            // Cleared so a later stop has nothing left to dispose.
            disposables = null;
            base.OnStop();
        }


        public void LoadPostProgressLevels()
        {
            // Fresh collections, because LoadRewardPools adds one dictionary entry per level.
            RewardPools = new Dictionary<LevelData, List<RewardPoolData>>();
            PostProgressLevels = new List<LevelData>();

            var propertyGenerators = new Dictionary<string, Func<LevelData, object>>
            {
                {"PostProgressRewardPool", levelData => PostProgressLevels},
            };

            // Builds one LevelID equality condition per saved ID, and appends each row the query
            // returns as a LevelData.
            levelDataTable.Query(Game.DataTables.Tables.GameEventTables.Queries.GetPostProgressLevels,
                Save.PostProgressLevels.Select(Query.Property("LevelID").EqualTo).ToArray(), data => PostProgressLevels.Add((LevelData) data), propertyGenerators);

            LoadRewardPools();
        }

        public void SetNewPostProgressLevels(List<string> newLevels)
        {
            var newLevelsData = new List<LevelData>(newLevels.Count);

            var propertyGenerators = new Dictionary<string, Func<LevelData, object>>();
            levelDataTable.Query(Game.DataTables.Tables.GameEventTables.Queries.GetPostProgressLevels,
                newLevels.Select(Query.Property("LevelID").EqualTo).ToArray(),
                data => newLevelsData.Add((LevelData) data), propertyGenerators);
            // The in-memory list now holds only the new levels, while the save keeps the earlier
            // IDs and gains these.
            PostProgressLevels = newLevelsData;

            SavePostProgressLevels(newLevelsData);
            LoadRewardPools();

            HasNewLevels = false;
            // Tells listeners there is no longer any pending post-progress content.
            Find.First<EventManager>().FireEvent(new HasNewLevelEventArgs {hasNewPostProgress = false});
        }

        private void SavePostProgressLevels(List<LevelData> newLevels)
        {
            // The first entry into post progress records the whole main line so far. For example,
            // with CurrentLevelIndex 3 it saves levels 0, 1 and 2, then the current level, before
            // any new ones, and it moves the state to MayNeedNewLevels.
            if (Save.PostProgressState == PostProgressState.NotInPostProgress)
            {
                // Read before the reset so the current level is still known afterwards.
                string currentLevel = Find.First<LevelManager>().CurrentLevel.Data.Id;

                ResetPostProgressSave();

                for (int i = 0; i < LevelLine.CurrentLevelIndex; i++)
                {
                    Save.SetPostProgressLevel(LevelLine.Levels[i].Id);
                }

                Save.SetPostProgressLevel(currentLevel);

                PostProgressState = PostProgressState.MayNeedNewLevels;
            }

            foreach (var newLevel in newLevels)
            {
                Save.SetPostProgressLevel(newLevel.Id);
            }

            persistence.MarkAsDirty(SerializedName, true);
        }

        private void ResetPostProgressSave()
        {
            Save.ResetPostProgress();
        }

        private async void GetNewLevels()
        {
            this.gettingNewLevels = true;
            var message = new NetworkMessage("postprogress_levels");
            // The server is sent every saved ID, so it can judge which levels are new.
            message.SetParam("levels", Save.PostProgressLevels);

            var response = await Find.First<EasyOnlineComponent>().Send(message);
            // A null response or a missing body leaves the levels as they are, but the flag is
            // still cleared below.
            if (response != null)
            {
                var customBody = response.GetCustomBody<PostProgressLevelsCustomBody>();
                if (customBody != null)
                {
                    SetNewPostProgressLevels(customBody.NewLevels);
                }
                else
                {
                    Log.Warning($"PostProgressLevels Custom body null");
                }
            }

            this.gettingNewLevels = false;
        }

        private void LoadRewardPools()
        {
            var propertyGenerators = new Dictionary<string, Func<RewardPoolData, object>>
            {
                {"RewardsData", pool => pool}
            };

            foreach (var level in PostProgressLevels)
            {
                var levelRewards = new List<RewardPoolData>();

                // One ID condition per pool entry of the level; each matching row is collected
                // into that level's list.
                levelDataTable.Query(Game.DataTables.Tables.GameEventTables.Queries.GetPostProgressRewardPools,
                    level.PostProgressRewardPool.Select(id => Query.Property("ID").EqualTo(id)).ToArray(),
                    rewardPool => levelRewards.Add((RewardPoolData) rewardPool), propertyGenerators);

                RewardPools.Add(level, levelRewards);
            }
        }

        private void OnLevelFinished(object sender, LevelFinishedEventArgs e)
        {
            // This three-part guard is shared by all three trigger handlers.
            if (CanGetNewLevels && MayNeedNewLevels && !gettingNewLevels)
            {
                GetNewLevels();
            }
        }

        private void OnConnectionStatusChanged(EasyOnlineComponent.EConnectionStatus obj)
        {
            if (CanGetNewLevels && MayNeedNewLevels && !gettingNewLevels)
            {
                GetNewLevels();
            }
        }

        private void OnEnterMainMenu(EnterMainMenuEventArgs obj)
        {
            if (CanGetNewLevels && MayNeedNewLevels && !gettingNewLevels)
            {
                GetNewLevels();
            }
        }

        private void OnLevelLineChanged(LevelLineChangeEventArgs e)
        {
            // Fires only in post progress and once the line moves past the saved count. For
            // example, with 5 saved levels, index 5 gives 6 > 5 and fires, while index 4 gives 5 >
            // 5 and does not.
            if (Save.PostProgressState != PostProgressState.NotInPostProgress &&
                LevelLine.CurrentLevelIndex + 1 > Save.PostProgressLevelsCount)
            {
                // Routes through the same guard as a real level finish, so a request is made only
                // when one is allowed.
                OnLevelFinished(this, new LevelFinishedEventArgs { LevelInfo = LevelLine.CurrentInfo });
            }
        }
    }
}
