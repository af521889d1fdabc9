using System;
using System.Collections.Generic;
using System.Linq;
using Game.Components;
using Game.Components.CampaignMap;
using Game.Components.CampaignMap.Locations;
using Game.Components.PostProcess;
using Game.DataTables;
using Game.SaveData;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Game.Rewards;

namespace Game.Narrative
{
    [Component("NarrativeMode", false)]
    public class NarrativeMode : PermanentComponent<NarrativeModeSaveData>, IFastAccess
    {
        private const string configCategory = "Config";
        private const string referencesCategory = "References";
        private const string stopAmbientSoundAction = "stop_sfx_amb_story";

        private NarrativeTable narrativeTable;
        private NarrativeCamera narrativeCamera;
        private Map map;
        private bool? grayoutEnabledBefore;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        #region Properties
        [Debug("Debug")]
        public static bool SkipCinematic { get; set; }

        [System.ComponentModel.Category(configCategory)]
        public float FadeLength { get; set; }

        [System.ComponentModel.Category(referencesCategory)]
        public Component NarrativeFog { get; set; }

        [System.ComponentModel.Category(referencesCategory)]
        public Game.Components.CampaignMap.CampaignCamera CampaignCamera { get; set; }

        public bool SkipPhotoModeFade { get; set; }

        public bool InPhotoRetakeMode { get; set; }

        public string NarrativeId { get; private set; }

        public NarrativeStep CurrentStep { get; private set; }

        public string CurrentMesh { get; private set; }

        public System.Collections.Generic.IReadOnlyDictionary<string, string> LastNarrativeSteps
        {
            get { return saveData.LastNarrativeStepsPerNarrative; }
        }
        private Game.Components.Progression Progression
        {
            get { return aspects.TryGet<CampaignComponent>().Progression; }
        }
        private GrayoutGrayscale GrayoutFilter
        {
            get { return Core.Instance.ViewManager.CurrentView.Camera.GetComponent<GrayoutGrayscale>(); }
        }

        private NarrativeDataTable NarrativeDataTable
        {
            get { return narrativeTable != null ? narrativeTable.Table : null; }
        }
        #endregion Properties

        public override void OnAfterDeserialize()
        {
            base.OnAfterDeserialize();

            NarrativeId = saveData.NarrativeId;
            InitCurrentStep();
            if (CurrentStep != null)
                InitCurrentMesh();
        }

        public override void OnActivate()
        {
            base.OnActivate();

            if(CurrentStep == null)
            {
                NarrativeComponent.Complete(NarrativeId);
                Ixtarex.Logs.Log.LogError("OnActivate narrative but no current step " + NarrativeId);
                return;
            }

#if DEBUG
            if(DebugSettings.DebugIsEnabled)
            {
                // If debug mode is enabled, the narrative steps might be modified for debug purposes, which can make them offset.
                // So we will do a search to rightfully associate the current step.

                string currentStepId = saveData.LastNarrativeStepsPerNarrative[narrativeTable.NarrativeId];
                var currentSteps = NarrativeDataTable.StepByNarrativeId[narrativeTable.NarrativeId];

                if(currentSteps.Count > currentSteps.FindIndex(narrativeStep => narrativeStep.Id == CurrentStep.Id))
                {
                    CurrentStep = currentSteps.Find(narrativeStep => narrativeStep.Id == currentStepId);
                    InitCurrentMesh();
                }
            }
#endif
        }

        private void InitCurrentStep()
        {
            string narrativeId = NarrativeId;
            CurrentStep = aspects.TryGet<CurrentStepFinder>().GetCurrentStep(narrativeId);

            if (CurrentStep == null)
            {
                Narrative.NarrativeResources.Unload(narrativeId);
                return;
            }

            narrativeTable = Narrative.NarrativeResources.Load(narrativeId);

            if (SaveData.NarrativeStepId != string.Empty)
            {
                string currentStepId = CurrentStep.Id;

                if (NarrativeDataTable.HasId(SaveData.NarrativeStepId))
                {
                    CurrentStep = NarrativeDataTable.Get(SaveData.NarrativeStepId);
                    Ixtarex.Logs.Log.Info("Last narrative step is: " + SaveData.NarrativeStepId);
                }
                else
                {
                    SetLastInteractedNarrative(string.Empty);
                    Ixtarex.Logs.Log.LogError("Invalid narrative step id " + SaveData.NarrativeStepId + ". Using current step " + currentStepId);
                }
            }
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();

            SetLastInteractedNarrative(string.Empty);
            DeactivateNarrativePhotoCamera();
            removeAspect<IRequestable>(this);
            DebugLabelText.Instance().Clear();
            saveData = null;
        }

        public void LeavePhotoMode()
        {
            TransitionToPhotoMode(() => 
            {
                DeactivateNarrativePhotoCamera();
                SetLastInteractedNarrative(string.Empty);
            });
        }

        public void LeavePhotoMode(Poi poi)
        {
            TransitionToPhotoMode(() => 
            {
                DeactivateNarrativePhotoCamera();
                Poi.GoToPoi(poi, removeOffset: true, zoom: 0.7f);
            });
        }

        public void ToNextMesh()
        {
            if (!hasChildComponent<NarrativeCamera>())
            {
                NarrativeComponent narrativeComponent = getParentComponent<NarrativeComponent>();

                narrativeCamera = DuplicateComponent<NarrativeCamera>(narrativeComponent.transform);
                narrativeCamera.GameObject.name = narrativeComponent.GameObject.name;
                narrativeCamera.Initialize(map, folderPhoto: CurrentStep.FolderPhoto);

                Poi currentPoi = narrativeComponent.getParentComponent<Poi>();
                var cameraComponent = narrativeCamera.GetComponent<Ixtarex.Engine.Cameras.Camera>();
                var poiCamera = narrativeCamera.GetComponent<PoiCamera>();
                
                poiCamera.Setup(currentPoi, cameraComponent, false);
                cameraComponent.ViewPort = new Rectangle(0f, 0f, 1f, 1f);
                cameraComponent.ApplyStageResolution();

                removeAspect<IRequestable>(narrativeComponent);

                SetupPhotoMode();

                var loadingPhotoModeSequence = new LoadingPhotoModeSequence(narrativeCamera);

                loadingPhotoModeSequence.OnComplete += (sender, args) => aspects.TryGet<SequenceRunner>().Schedule(new NarrativeSetupSequence(this, MapController.Instance));

                changeSequenceSetups(loadingPhotoModeSequence);
                runSequence(loadingPhotoModeSequence);
            }
            else
            {
                ChangeMesh(CurrentStep, !SkipPhotoModeFade, forceShow: false);
            }
        }

        private void ChangeMesh(NarrativeStep narrativeStep, bool withEffect = true, bool forceShow = false)
        {
            if(forceShow || this.SkipPhotoModeFade)
            {
                ApplyMeshChange(narrativeStep, withEffect, forceShow: forceShow);
                return;
            }

            // Wait the fog to have covered the screen before doing the actual change.
            var waitSequence = new WaitSequence();
            float waitTime = narrativeStep.WaitBeforeGetFogTime + FadeLength * 0.5f;

            addSequenceSetup(waitSequence, new WaitSecondsSetup(waitTime));
            waitSequence.OnComplete += (sender, args) => ApplyMeshChange(narrativeStep, withEffect);
            runSequence(waitSequence);
        }

        private void ApplyMeshChange(NarrativeStep narrativeStep, bool withEffect, bool forceShow = false)
        {
            if(narrativeStep != null && narrativeTable.NarrativeId != NarrativeId)
            {
                InitNarrativeId(narrativeTable.NarrativeId);
            }

            InitCurrentMesh();

            var components = narrativeCamera.GameObject.GetComponents<Component>();

            for(int i = 0; i < components.Length; i++)
            {
                if(components[i] is ListenerScaler listenerScaler)
                {
                    listenerScaler.UpdateCollision(forceMeshCheck: false);
                }
            }

            TrackStep();
            aspects.TryGet<SequenceRunner>().Schedule(new NarrativeSetupSequence(this, MapController.Instance));

            bool disableNarrativeFog = !forceShow && CurrentStep.CanVisualizeLastValidPhotoPlace &&
                                       narrativeStep.LastInteractedNarrativeDataTableId == narrativeTable.NarrativeId &&
                                       narrativeStep.LastValidPhotoCameraPosition == MapController.Instance.Map.MapController.Camera.transform.position;
            if(disableNarrativeFog)
            {
                DisableNarrativeFog();
            }
        }

        public void RegisterStep(NarrativeStep step)
        {
            saveData.LastNarrativeStepsPerNarrative[step.LastInteractedNarrativeDataTableId] = step.Id;
            MapSaveData.Instance.RegisterNarrativeCompletion(step.LastInteractedNarrativeDataTableId, step.Id);
        }

        public void Completed(bool firstTime = false)
        {
            PoiFactory poiFactory = new PoiFactory(MapController.Instance);
            poiFactory.GenerateOrInitializePois(CurrentStep.Id);
        }

        private void MoveCamera(string cameraTarget, float? zoomTarget)
        {
            var cameraComponent = narrativeCamera.GetComponent<Ixtarex.Engine.Cameras.Camera>();
            var backupPosition = cameraComponent.transform.position;
            var backupRotation = cameraComponent.transform.rotation;
            backupPosition.z = 199f;

            var poi = narrativeCamera.GetComponent<Poi>();
            poi.SnapToMapPosition();
            MapController.Instance.Map.MapController.Camera.CameraHelper.Setup(poi, cameraComponent, false);
            MapController.Instance.Map.MapController.Camera.CameraHelper.OnCameraDriverPreUpdate();

            var narrativeTransform = cameraComponent.transform.Find(cameraTarget);
            var target = narrativeTransform.position;
            target.z = Manhattan.Utilities.SimpleMath.Remap(MapController.Instance.Map.MapController.Camera.GetZoomFromMapPosition(target.x, target.z),
                                                            MapController.Instance.Map.MapController.Camera.ZoomAbsoluteMin,
                                                            MapController.Instance.Map.MapController.Camera.ZoomAbsoluteMax, -500f, 0f);

            var clampTargetSequence = new SetClampTargetViewSequence(cameraComponent, 2500f, 1000f, target, target, zoomTarget);
            if (zoomTarget != default)
            {
                clampTargetSequence.ZoomFinal = zoomTarget.Value;
            }
            addSequenceSetup(clampTargetSequence, new EaseInOutSetup(transitionConfiguration.CameraEaseType, transitionConfiguration.CameraTransitionLength));

            // Returns values to original.
            clampTargetSequence.OnComplete += (sender, args) =>
            {
                cameraComponent.transform.position = backupPosition;
                cameraComponent.transform.rotation = backupRotation;
                MapController.Instance.Map.MapController.Camera.CameraHelper.OnCameraDriverPreUpdate();
            };

            runSequence(clampTargetSequence);
        }

        public void TransitionToPhotoMode(Action OnComplete)
        {
            NarrativeComponent narrativeComponent = getParentComponent<NarrativeComponent>();
            Poi currentPoi = narrativeComponent.getParentComponent<Poi>();

            // Show ui
            Managers.ComponentManager<UIController>()[0].ShowPhotoMode();
            Managers.ComponentManager<UIController>()[0].PoiName = this.LocalizedLabels.Labels[currentPoi.InteractData.Str];

            getParentComponent<NarrativeComponent>().getParentComponent<Poi>().PoiNotification.Hide();

            new StopTimedSfxSequence(CurrentStep.StopAudioEvent, stoppingFadeSeconds: FadeLength).Run();
            SoundManager.Instance.Send(stopAmbientSoundAction);
            
            // Start fade in
            var logicFadeIn = new TransitionIn(claim: new ViewLayerCustomMask(search: "UI Conflict Inspector.Logic")
                                            , initialClip: transitionConfiguration.PhotoTransitionClip
                                            , cinematicPath: transitionConfiguration.PhotoTransitionCinematic
                                            , prepareClaimLayer: false
                                            , randomTransition: 1
                                            , randomSfxEvents: new string[] { "stop_sfx_amb_story", "stop_sfx_ui_narrative_foggy_00"
                                                                             , "stop_sfx_ui_narrative_smoke_00", "stop_sfx_ui_narrative_fire_00" }
                                            , lastSfxEvent: transitionConfiguration.PhotoTransitionSfxEvent);
            ThirdPersonCinematicSequence thirdPersonCinematicSequence = new ThirdPersonCinematicSequence(logicFadeIn, new Interval(0f, FadeLength - 0.25f));

            thirdPersonCinematicSequence.OnComplete += (sender, eventArgs) => { OnComplete();
                                                                               if (InPhotoRetakeMode)
                                                                               {
                                                                                   EnableNarrativeFog();
                                                                               } };
            logicFadeIn.Schedule += (sender, eventArgs) => thirdPersonCinematicSequence.Run();

            runSequence(thirdPersonCinematicSequence);
        }

        private void SetupPhotoMode()
        {
            NarrativeComponent narrativeComponent = getParentComponent<NarrativeComponent>();
            Poi currentPoi = narrativeComponent.getParentComponent<Poi>();

            // Narrative ui setup.
            UIController uiController = Managers.ComponentManager<UIController>()[0];
            
            uiController.PoiName = LocalizedLabels.Labels[currentPoi.InteractData.Str];
            if (CurrentStep.PgnUnlockActionId != default)
            {
                uiController.PgnUnlockActionId = CurrentStep.PgnUnlockActionId;
            }
            else
            {
                uiController.HidePgnUnlockAction();
            }

            bool markingToRemove = this.ContainsAspect<PoiMarkingDismissBehaviour>();
            if(markingToRemove)
            {
                removeAspect<PoiMarkingDismissBehaviour>(this);
                removeAspect<IRequestable>(this);
            }

            // Zoom out
            if (MapController.Instance.Map.MapController.AllowsCameraInteraction)
            {
                Poi.GoToPoi(currentPoi, removeOffset: true, zoom: 0.7f);
            }

            // At the last moment, activate photomode to prevent shader flashes
            map.CampaignCamera.GetComponent<GrayoutGrayscale>().Disable();
            map.CampaignCamera.GetComponent<ColorEnhancement>().Disable();
            narrativeCamera.ActivatePhotoCamera();

            var poi = narrativeCamera.GetComponent<Poi>();
            poi.SnapToMapPosition();

            // Old tied
            if(InPhotoRetakeMode)
            {
                ShaderManager.Instance.SetParameter("_tied_value", ShaderManager.Instance?.GetParameter("_tied_value"));
            }
            else
            {
                ShaderManager.Instance.SetParameter("_tied_value", null);
            }
            int tied_intencity = 0;
            int.TryParse(PlayerPrefs.GetString("setting_tied_intensity"), out tied_intencity);
    
            if (tied_intencity + 1 > MapController.Instance.ShipCoLDShaderConfiguration.Levels.Length)
                tied_intencity = MapController.Instance.ShipCoLDShaderConfiguration.Levels.Length - 1;
            ShaderManager.Instance.SetParameter("_parameters", MapController.Instance.ShipCoLDShaderConfiguration.Levels[tied_intencity].ParametersValue);
            if(plattformConfiguration.PreventColorShaderChange)
            {
                Ixtarex.Logs.Log.LogWarning("Color parameters for android are disabled, reverting to defaults");
                ShaderManager.Instance.SetParameter("_fusion_weights", ShaderManager.Instance?.GetParameter("_parameters_book"));
            }
            else
            {
                ShaderManager.Instance.SetParameter("_fusion_weights", MapController.Instance.ShipCoLDShaderConfiguration.Levels[tied_intencity].Parameters);
            }
            ShaderManager.Instance.SetParameter("_parameters_book", ShaderManager.Instance.GetParameter("_parameters"));

            // Logo animation
            var imageGallery = Core.Instance.ViewManager.GetView("PhotoMode").GetChild("MainLayer").GetChild("srtPointer")?.GetChild("TiedLogoBack").GetMultiChild<MovieClip>();
            if(imageGallery != null)
            {
                imageGallery.gotoAndStop("Closed");

                if(ShaderManager.Instance.GetParameter("_tied_value") != null)
                    imageGallery.gotoAndPlay("Open");

            }

            // Setup narrative photo object
            var narrativePhotoObject = poi.FindGameObject("PhotoModeCam")?.GetComponent<NarrativePhotoObject>();
            if(narrativePhotoObject != null)
            {
                narrativePhotoObject.Setup();
            }
        }

        public void SetupPhotoMode(Poi poi)
        {
            Ixtarex.Logs.Log.Info($"SetupPhotoMode bypass with Poi");

            SetupPhotoMode();
        }

        private void InitNarrativeId(string narrativeId)
        {
            NarrativeId = narrativeId;
            narrativeTable = Narrative.NarrativeResources.Load(NarrativeId);

            if(NarrativeDataTable.HasId(CurrentStep.Id) == false)
            {
                CurrentStep = NarrativeDataTable.StepByNarrativeId[NarrativeId].Find(narrativeStep => narrativeStep.IsFirstInHierarchy);
                InitCurrentMesh();
            }
        }

        private void InitCurrentMesh()
        {
            Ixtarex.Logs.Log.Assert(narrativeTable != null, "NarrativeMode.narrativeTable should not be null!");
            Ixtarex.Logs.Log.Assert(CurrentStep != null, "NarrativeMode.CurrentStep should not be null!");

            if(string.IsNullOrEmpty(CurrentStep.Mesh) == false)
            {
                CurrentMesh = CurrentStep.Mesh;
            }
            else
            {
                NarrativeDataTable table = narrativeTable.Table;
                Ixtarex.Logs.Log.Assert(table != null, $"CampaignDataTable '{narrativeTable.NarrativeId}' is null!");

                CurrentMesh = table.CategoryToMeshes.FirstOrDefault(pair => CurrentStep.Categories.Contains(pair.Key)).Value;
                Ixtarex.Logs.Log.Assert(string.IsNullOrEmpty(CurrentMesh) == false
                                             , $"Mesh for '{CurrentStep.Categories}' categories not found on '{narrativeTable.NarrativeId}' table!");
            }
        }

        public void DeactivateNarrativePhotoCamera()
        {
            if(narrativeCamera != null)
            {
                narrativeCamera.DeactivatePhotoCamera();
                narrativeCamera = null;
            }
        }
        private void EnableNarrativeFog()
        {
            NarrativeFog.Reset();
            NarrativeFog.enabled = true;
        }

        private void DisableNarrativeFog()
        {
            NarrativeFog.enabled = false;
        }

        public void SetLastInteractedNarrative(string value)
        {
            saveData.LastInteractedNarrative = value;
        }

        public void AccelerateToFirstStep(string narrativeId)
        {
            NarrativeDataTable narrativeData = Narrative.NarrativeResources.Load(narrativeId).Table;
            CurrentStep = narrativeData.Get(narrativeData.Steps[0].Id);
        }

        public void AddNarrativePhotoData(NarrativePhotoData photoData)
        {
            saveData.AddPhoto(photoData);
        }

        private void TrackStep()
        {
            if(CurrentStep.CurrencySpentEventName != default)
            {
                var currency = Game.Tracking.Currency.Create(Game.Tracking.CurrencyType.Currency, "Narrative_Gem");
                var trackingArgs = new Game.Tracking.DataClasses.CurrencySpentArgs
                {
                    currency = currency
                  , eventName = CurrentStep.CurrencySpentEventName
                  , itemAmount = CurrentStep.AmountToSpend
                };

                Game.Tracking.TrackingManager.Instance.RecordCurrencySpentEvent(trackingArgs);
            }
        }
        #region Fast Access
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch(__FastAccessMap[new FastTokenKey(token, level)])
            {
                case 1: FadeLength = (Single)value; break;
                case 2: NarrativeFog = (Component)value; break;
                case 3: CampaignCamera = (Game.Components.CampaignMap.CampaignCamera)value; break;
            }
        }
        #endregion

    }
}
