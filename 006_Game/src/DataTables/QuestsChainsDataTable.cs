/*
 * Reads quest chains from a CRM table into a dictionary of QuestChainData, which is rebuilt on
 * every refresh. Each chain row fills its Id and up to ten quest columns, all through write-only
 * setters. The Id goes into the inherited table key, and the quests can be read back only as the
 * Quests array.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;

namespace Game.DataTables
{
    public class QuestChainData : GenericElement<string>
    {
        /// <summary>
        /// Write-only: the row's Id column is stored in the inherited mTableKey field.
        /// </summary>
        public string Id
        {
            set { this.mTableKey = value; }
        }

        /// <summary>
        /// Each QuestNN column can be set from outside but read only inside this class, through
        /// Quests.
        /// </summary>
        public string Quest01 { set; private get; }
        public string Quest02 { set; private get; }
        public string Quest03 { set; private get; }
        public string Quest04 { set; private get; }
        public string Quest05 { set; private get; }
        public string Quest06 { set; private get; }
        public string Quest07 { set; private get; }
        public string Quest08 { set; private get; }
        public string Quest09 { set; private get; }
        public string Quest10 { set; private get; }
        public string[] Quests
        {
            get
            {
                // Builds a fresh array on each call, always ten entries in column order; a column
                // the row left unset stays null in its slot, so callers should skip nulls instead
                // of trusting Length.
                return new[]
                       {
                           Quest01,
                           Quest02,
                           Quest03,
                           Quest04,
                           Quest05,
                           Quest06,
                           Quest07,
                           Quest08,
                           Quest09,
                           Quest10,
                       };
            }
        }
    }

    [Ixtarex.Engine.Component("DataTables/QuestsChainsDataTable", false)]
    public class QuestsChainsDataTable : Ixtarex.CaptainPlanet.CrmTableComponent, IFastAccess
    {
        #region Fields
        public Dictionary<string, QuestChainData> QuestsChainsData { get; private set; }
        #endregion

        #region Refresh and Trigger Methods

        protected override void OnTableRefreshed()
        {
            // Replaces the whole dictionary on each refresh; it is null before the first refresh.
            QuestsChainsData = Refresh<Dictionary<string, QuestChainData>, QuestChainData>();
        }

        #endregion
        [FastToken(399823747, 0)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            base.SetFastValue(token, level, value);
        }
    }
}
