using System.Threading;
using Game.DataTables;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap.Locations
{
    /// <summary>
    /// A map location: its data row plus the scene nodes for its character, homeless spot and
    /// notification.
    /// </summary>
    public partial class Poi
    {
        public string LocationID { get; }
        public CampaignDataTable.PoiData POIData { get; private set; }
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

        /// <summary>
        /// The POI as the map addresses it: its node, name and data.
        /// </summary>
        public GameObject gameObject => POINode;
        public string name => POINode?.Name;
        public string PoiName => POIData?.POI;
        public string PoiDataName => POIData?.POI;
        public CampaignDataTable.PoiData PoiData { get => POIData; set => POIData = value; }

        public enum ActiveState
        {
            Inactive,
            Active,
        }

        /// <summary>
        /// State is the POI's shown state, BaseState the one it had when the location was made.
        /// </summary>
        public ActiveState State { get; set; }
        public ActiveState BaseState { get; set; }
        public string PropState { get; set; }

        /// <summary>
        /// The POI's current mesh, under its node.
        /// </summary>
        public GameObject Mesh => CurrentPoiMeshObject;
        public GameObject MeshParent => POINode;
        public GameObject ParentPoiObject => POINode?.Parent;
        public Vector3 ExitPoint { get; set; }

        /// <summary>
        /// The character standing at the POI, if any.
        /// </summary>
        public CharacterData CharacterData { get; private set; }

        public AnimatorButton PoiCoinButton { get; set; }
        public CoinCounter PoiCoinCounter { get; set; }
        public AnimatorButton PoiPlateButton { get; set; }

        public void Update(CharacterData characterData)
        {
            CharacterData = characterData;
        }

        public void ActivateMesh()
        {
            State = ActiveState.Active;
        }

        /// <summary>
        /// Swaps the POI's mesh for the customization template's.
        /// </summary>
        public void CustomizeMeshAsync(string template)
        {
            SetMesh(template, CurrentPoiMeshObject);
        }
    }
}
