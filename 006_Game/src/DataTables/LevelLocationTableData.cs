using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;

namespace Game.DataTables
{
    /// <summary>
    /// Where a level stands on the map, and the point of interest it belongs to.
    /// </summary>
    public class LevelLocationTableData : GenericElement<string>
    {
        public string Id { get; set; }

        public Vector3 Location { get; set; }

        public string PointOfInterest { get; set; }
    }
}
