using Game.Components;

namespace Game.DataTables
{
    /// <summary>
    /// A level's mission data, as the lives read it at the level's end.
    /// </summary>
    public class MissionDataTable
    {
        public LifeManager.InfiniteLivesItemTimeData InfiniteLivesItemTimeData { get; set; } = new LifeManager.InfiniteLivesItemTimeData();
    }
}
