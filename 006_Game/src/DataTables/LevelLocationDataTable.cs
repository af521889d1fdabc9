using System.Collections.Generic;
using Ixtarex.CaptainPlanet;

namespace Game.DataTables
{
    /// <summary>
    /// The levels' places on the map, by level id.
    /// </summary>
    public class LevelLocationDataTable : CrmTableComponent
    {
        private Dictionary<string, LevelLocationTableData> locations = new Dictionary<string, LevelLocationTableData>();

        protected override void OnTableRefreshed()
        {
            locations = Refresh<Dictionary<string, LevelLocationTableData>, LevelLocationTableData>();
        }

        /// <summary>
        /// The place of the level of that id; null when the table has none.
        /// </summary>
        public LevelLocationTableData GetTableData(string id) => locations.TryGetValue(id, out var data) ? data : null;
    }
}
