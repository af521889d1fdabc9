using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Game.SideProgress.BattlePass;
using Game.Rewards;
using Ixtarex.Engine;

namespace Game.DataTables
{
    /// <summary>
    /// Event level that also carries the free and premium battle pass pool names.
    /// </summary>
    public class TLELevelData : LevelData, IBattlePassRewardData
    {
        public string BattlePassPremiumRewardPool { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string BattlePassFreeRewardPool { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string VisualSoftTutorial { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// A get-only override can only be given a value in a TLELevelData constructor or
        /// initializer.
        /// </summary>
        public override CurrencyType LifeType { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// The move the board is revealed at, counted in moves left; the table's column of that name.
        /// </summary>
        public int FlashRevealThreshold { get; set; }

        /// <summary>
        /// The moves the level gives; the table's column of that name.
        /// </summary>
        public int MoveCount { get; set; }

        /// <summary>
        /// An event level's row gives the reward of its pool, not a photo.
        /// </summary>
        public bool IsPhotoData => false;

        /// <summary>
        /// The row's reward: the first of the level's pool in the event levels' table; null when the
        /// table holds no pool for the level.
        /// </summary>
        public QuantifiedReward ToQuantifiedReward()
        {
            List<RewardPoolData> pool = null;
            Game.Components.Find.First<TLELevelDataTable>()?.RewardPools?.TryGetValue(this, out pool);
            return pool != null && pool.Count > 0 ? new QuantifiedReward(pool[0]) : null;
        }
    }

    [Component("DataTables/TLELevelDataTable", true)]
    public class TLELevelDataTable : CrmTableComponent, IFastAccess
    {
        private const string TableName = "TLELevels";

        public List<TLELevelData> Levels
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Keys are LevelData objects compared with LevelData's Equals and GetHashCode. A lookup
        /// must use a key that matches under those rules, not just a level with the same contents.
        /// </summary>
        public Dictionary<LevelData, List<RewardPoolData>> RewardPools
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Get-only, so it can be assigned only in this class's constructor or an initializer.
        /// </summary>
        public bool IsInited { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        protected override void OnTableRefreshed()
        {
            // TLE: TLELevels can be null
            Levels = Refresh<List<TLELevelData>, TLELevelData>();
            // Each level's pool is the table "TLELevels.<its RewardPool>", named as the hourly tiers name theirs.
            RewardPools = new Dictionary<LevelData, List<RewardPoolData>>();
            foreach (var level in Levels ?? new List<TLELevelData>())
            {
                GameLevelDataLoader.LoadFromCrmTable(TableName + "." + level.RewardPool, out List<RewardPoolData> pool);
                RewardPools[level] = pool;
            }

            if (Levels != null)
            {
                // Runs only when Levels is present. Validate below runs either way.
                LevelDataHelper.SetupFlashRevealThresholdAndMoveCount(Levels);
            }

            Validate();
            OnRefreshed?.Invoke(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Validate()
        {
            var rewardFacade = Game.Components.Find.First<Game.Rewards.RewardFacade>();
            // RewardPools must be non-null here, because .Values is read without the null check
            // that Levels gets.
            rewardFacade.ValidateRewards(RewardPools.Values);
        }

        public event EventHandler OnRefreshed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TLELevelDataTable()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Whether the event level of that order is a tutorial one: one that shows a soft tutorial.
        /// </summary>
        public bool IsTutorial(int level) => !string.IsNullOrEmpty(Levels?.Find(data => data.LevelOrder == level)?.VisualSoftTutorial);

        /// <summary>
        /// The configured events: the config the TLE config table holds, when it holds one.
        /// </summary>
        public List<TLEConfigDataTable.TLEConfigData> EventConfigList => new[] { Game.Components.Find.First<TLEConfigDataTable>()?.TLEConfig }.Where(config => config != null).ToList();
    }
}
