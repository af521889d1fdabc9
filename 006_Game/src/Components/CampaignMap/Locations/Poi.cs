using System.Threading;
using Game.DataTables;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap.Locations
{
    /// <summary>
    /// A map location: its data row plus the scene nodes for its character, homeless spot and
    /// notification.
    /// </summary>
    public class Poi
    {
        public string LocationID { get; }
        public CampaignDataTable.PoiData POIData { get; }
        public GameObject POINode { get; }
        public GameObject CharacterNode { get; }
        public GameObject HomelessNode { get; }
        public GameObject NotificationNodeObject { get; }
        /// <summary>
        /// Only Poi can change the current mesh name and object, since both setters are private.
        /// </summary>
        public string CurrentPoiMesh { get; private set; }
        public GameObject CurrentPoiMeshObject { get; private set; }
        public GameObject PhotoNode { get; private set; }

        private string TemplateFolder { get; }

        private CinematicComponent cinematicNode;
        /// <summary>
        /// Kept per instance so a later SetMesh call can cancel an earlier pending one.
        /// </summary>
        private CancellationTokenSource setMeshCancellationTokenSource;

        /// <summary>
        /// Where the POI's region is placed and how big it is; a POI without a region path has none.
        /// </summary>
        public RevealParameters RegionParameters { get; set; }
        public bool IsRegionRequired => RegionParameters?.RegionPath != null;

        public Poi(string locationID, CampaignDataTable.PoiData poiData, GameObject poiNode, GameObject characterNodeObject, GameObject homelessNodeObject, GameObject notificationNodeObject)
        {
            LocationID = locationID;
            POIData = poiData;
            POINode = poiNode;
            CharacterNode = characterNodeObject;
            HomelessNode = homelessNodeObject;
            NotificationNodeObject = notificationNodeObject;
        }

        public void ResetNodePositions()
        {

        }

        public void SetMesh(string meshTemplate, GameObject newMesh)
        {

        }
    }
}
