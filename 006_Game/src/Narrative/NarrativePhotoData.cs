using System.Collections.Generic;
using System.Linq;
using Game.Components.CampaignMap;
using Game.DataTables;
using Ixtarex.Engine;
using Newtonsoft.Json;
using Ixtarex.Engine.UI.Flash.Geom;
using Game.Rewards;
using Ixtarex.Engine.UI.Flash.Display;
using Game.Components.CampaignMap.Locations;
using Game.Tracking;
using Game.Tracking.DataClasses;
using Ixtarex.Logs;

namespace Game.Narrative
{
    [JsonObject(MemberSerialization.OptIn)]
    public class NarrativePhotoData : IReward
    {
        private static string SelectedPlayerData
        {
            get { return PlayerPrefs.GetString(@"ApartmentMP.selectedPlayerData.userId"); }
        }

        public string Id { get; }
        public readonly bool IsNewPhoto;
        public static string PhotoDownLoadPath
        {
            get { return $"8D28D2C7-C3C-279-A18-7316*{SelectedPlayerData}*N_{(string.IsNullOrEmpty(SelectedPlayerData) ? string.Empty : SelectedPlayerData[SelectedPlayerData.Length - 1].ToString())}_{(float)GameState.CampaignSaveData.GetCampaignXP()}.jpg"; }
        }

        public string PhotoPath { get; }

        [JsonProperty]
        public float CameraZoomPercentage { get; private set; }

        [JsonProperty]
        public float CameraDollyPercentage { get; private set; }

        [JsonProperty]
        public Vector2 CameraPanOffset { get; private set; }

        [JsonProperty]
        public string NarrativeId { get; private set; }

        [JsonProperty]
        public Dictionary<string, string> PoiMeshes { get; set; }

        [JsonProperty]
        public float PhotoBoundsWidth { get; private set; }

        [JsonProperty]
        public float PhotoBoundsHeight { get; private set; }

        [JsonProperty]
        public Vector3 UIStageScale { get; private set; }

        [JsonProperty]
        public float CinematicTime { get; private set; }

        [JsonProperty]
        public float LocationAnimationTimeMs { get; private set; }

        public NarrativePhotoData()
        {
        }

        public NarrativePhotoData(string narrativeId)
            : this(narrativeId, new Rectangle(0, 0, PlatformConfiguration.Current.StageWidth, PlatformConfiguration.Current.StageHeight))
        {
        }

        public NarrativePhotoData(string narrativeId, Rectangle photoRectAbsoluteBounds)
            : this(Components.Managers.ComponentManager<NarrativeMode>()[0]
                 , MapController.Instance.Map.GetComponent<Map>()
                 , Components.Managers.ComponentManager<NarrativeMode>()[0].GameObject.GetComponentInChildren<NarrativeCamera>(true)
                 , photoRectAbsoluteBounds
                 , new Vector3(1, 1, 1)
                 , (Components.Managers.ComponentManager<NarrativeMode>()[0].GameObject.GetComponentInChildren<NarrativeCamera>(true).FadeLength
                    + Components.Managers.ComponentManager<NarrativeMode>()[0].GameObject.GetComponentInChildren<NarrativeCamera>(true).FrontPauseLength) * 1000f
                 , 0f)
        {
        }

        public NarrativePhotoData(NarrativeMode narrativeMode, Map map, NarrativeCamera narrativeCamera, Rectangle photoRectAbsoluteBounds, Vector3 uiStageScale, float locationAnimationTime, float cinematicTime)
        {
            NarrativeDataTable dataTable = Narrative.NarrativeResources.Load(narrativeMode.NarrativeId).Table;
            var CurrentStep = narrativeMode.CurrentStep;
            this.CinematicTime = cinematicTime;
            NarrativeCameraPositionData narrativeCameraPositionData = CurrentStep.GetRandomValidCameraPositionData();
            if(narrativeCameraPositionData == null)
            {
#if DEBUG || DEVELOPMENT
                Ixtarex.Logs.Log.LogWarning($"Narrative {dataTable.Id} failed to find valid camera position");
#endif
                var camera = map.MapController.Camera;
                camera.transform.position = camera.GetPositionFromPercentages(CurrentStep.CameraZoom, CurrentStep.Target.x, CurrentStep.Target.y);
                narrativeCameraPositionData = new NarrativeCameraPositionData(CurrentStep.Slot, CurrentStep.CameraZoom, new Vector2(camera.MapScrollSpeed.TargetSpring.Value, camera.MapPanSpeed.TargetSpring.Value));
            }

            LocationAnimationTimeMs = locationAnimationTime;
            PhotoBoundsWidth = photoRectAbsoluteBounds.Width;
            PhotoBoundsHeight = photoRectAbsoluteBounds.Height;
            UIStageScale = uiStageScale;

            NarrativeId = dataTable.Id;
            CameraZoomPercentage = narrativeCameraPositionData.GetZoomPercentage();
            CameraDollyPercentage = narrativeCameraPositionData.GetCameraDollyPercentage();
            CameraPanOffset = narrativeCameraPositionData.PanTargetScroll;
            var poiManager = Components.Managers.ComponentManager<Poi>();
            int poiCount = poiManager.Count;

            PoiMeshes = new Dictionary<string, string>();

            foreach(Poi poi in poiManager)
            {
                string meshName = poi.FindGameObject("POI", recursive: false).GetComponentInChildren<MeshFilter>().name;

                // POI is registered as the main one.
                // Works for now because of the way 'CurrentMesh' works, check 'NarrativeMode.CurrentMesh' usages.
                if(poiCount > 1 && poi.HasPartyMesh(meshName))
                {
                    meshName = narrativeCamera.GetComponentInChildren<MeshFilter>().name;
                }

                PoiMeshes[poi.Id] = meshName;
            }

            var lastStep = dataTable.StepByNarrativeId[narrativeMode.NarrativeId].Find(step => step.IsLastInHierarchy);
            IsNewPhoto = NarrativeId != lastStep.LastInteractedNarrativeDataTableId || CurrentStep.Id == lastStep.Id;
            if(lastStep.AlternativeStepId != default)
            {
                IsNewPhoto = IsNewPhoto && narrativeMode.LastNarrativeSteps.FirstOrDefault(pair => pair.Key == dataTable.Id).Value == lastStep.Id;
            }

            Id = IsNewPhoto ? this.NarrativeId.PadLeft(15, '0') : CurrentStep.LastInteractedNarrativeDataTableId;
        }
    }
}
