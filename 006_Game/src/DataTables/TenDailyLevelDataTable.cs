/*
 * Holds level rows read from a CRM table. Each TenLevelData row adds a MinLevel and a MaxLevel to
 * the fields it inherits from LevelData. OnTableRefreshed replaces Levels with the rows converted
 * from the table on each refresh.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Aspects;

namespace Game.DataTables
{
    public class TenLevelData : LevelData
    {
        public int MinLevel { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public int MaxLevel { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }

    [Component("DataTables/TenDailyLevelDataTable", true)]
    public class TenDailyLevelDataTable : CrmTableComponent, IFastAccess
    {
        public List<TenLevelData> Levels { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Reward pool lists, keyed by string.
        /// </summary>
        public Dictionary<string, List<RewardPoolData>> RewardPools { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Static, so the value is shared by every instance of this table, as is
        /// CompleteRewardName.
        /// </summary>
        private static string TableName;

        private static string CompleteRewardName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            // Calls the base first so CrmTableComponent's own start-up still runs.
            base.OnStart();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reload()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnTableRefreshed()
        {
            // Assigns a new list on every refresh instead of merging into the previous one.
            Levels = Refresh<List<TenLevelData>, TenLevelData>();
        }

        public event EventHandler OnRefreshed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshLevelData()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TenDailyLevelDataTable()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static TenDailyLevelDataTable()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
