using Game.DataTables;

namespace Game.Scripts.Events
{
    public partial class LevelFinishedEventArgs
    {
        /// <summary>
        /// The finished level's mission data: the infinite lives a defeat grants instead of
        /// costing a life (none unless set).
        /// </summary>
        public MissionDataTable MissionDataTable { get; set; } = new MissionDataTable();
    }
}
