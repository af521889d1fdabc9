/*
 * Drives the campaign map's location, characters, camera and unlock effects. Each change of the
 * campaign's Redirection runs OnRedirectionSet, which cancels any switch in progress and calls
 * HandleRedirection; that method builds the new Location through the LocationFactory, disposes the
 * old one and places characters on the new one. Every location switch reads and replaces one
 * shared CancellationTokenSource, and restart, stop and destroy cancel it. OnStart must run before
 * any redirection is handled, because it creates the factory and sets up the subscriptions that
 * OnStop and OnDestroy remove. Inventory callbacks for unlocked POIs and narrative-completion
 * events update POI meshes, effects and character plates on whichever location is current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.VSS;
using Game.Components.CampaignMap.Locations;
using Game.DataTables;
using Game.Localization;
using Game.SaveData;
using Game.Scripts.Events;
using Task = System.Threading.Tasks.Task;

namespace Game.Components.CampaignMap
{  
    [Component("Components/Map", false)]
    public partial class Map : PermanentComponent<MapSaveData>, IFastAccess
    {
        /// <summary>
        /// Action sent to an ambient actor that already exists before PLAY is sent to it again in
        /// PlayAmbientSound.
        /// </summary>
        private const string stopAmbientSoundAction = "stop_sfx_amb_main_menu";
        
        public enum Locations
        {
            Previous,
            Next,
        }

        /// <summary>
        /// Set once in OnCreate and null when the world has no CharacterDataTable.
        /// </summary>
        private CharacterDataTable characterDataTable;
        private Campaign campaign;
        private AudioGlobalActorComponent audioGlobalActor;
        /// <summary>
        /// Created here so that cancelling before OnStart has a source to cancel. OnStart and each
        /// HandleRedirection call replace it.
        /// </summary>
        private CancellationTokenSource switchCancellationTokenSource = new CancellationTokenSource();
        private Progression progression;

        /// <summary>
        /// Null until the first HandleRedirection completes. Readers either log and return or get
        /// null from GetNodePOIs.
        /// </summary>
        private Location currentLocation = null; 
        /// <summary>
        /// Built in OnStart from the world and MapParent. HandleRedirection calls it, so it must
        /// exist before any redirection is handled.
        /// </summary>
        private LocationFactory locationFactory;
        private static bool canStartSwitchLocation;
        /// <summary>
        /// Set in OnActivate from the game configuration. When it is null or empty,
        /// PlayRevealEffect loads the effect name from CampaignMapUtilities.StateRevealParameters
        /// instead.
        /// </summary>
        public string RevealFxTemplate { private get; set; } = null;
        
        /// <summary>
        /// Distance the reveal effect is shifted along z. The sign of the POI's exit point x
        /// decides the direction of the shift.
        /// </summary>
        public float RevealEffectOffsetTowardsCamera { private get; set; } = 0.0f;

        public float RevealEffectDefaultScale { private get; set; } = 1.0f;
        
        /// <summary>
        /// Rebuilt by UpdateBoundingBox from the XY of the camera's world centre and the size 5.0.
        /// </summary>
        public AxisBox2 MapBounds { get; private set; }
        public bool IsCloudLoading { private get; set; } = false;
        /// <summary>
        /// LocationFactory receives this in OnStart, so it must be assigned before OnStart runs.
        /// </summary>
        public GameObject MapParent { private get; set; } = null;

        public Location CurrentLocation
        {
            get => currentLocation;
            // Every assignment raises OnMapChanged, including an assignment of the same location.
            private set
            {
                currentLocation = value;
                OnMapChanged?.Invoke();
            }
        }

        /// <summary>
        /// Reads CurrentLocation without a null check, so it needs a location to be loaded.
        /// </summary>
        public bool IsCurrentLocationIsland => CurrentLocation.LocationData.Type == CampaignDataTable.LocationType.Island;
        public CampaignDataTable.LocationData LocationAfterTransportStory { private get; set; }
        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers does nothing.
        /// </summary>
        public event Action OnMapChanged = delegate { };
        public event Action<GameObject, GameObject> OnCharacterShown = delegate { };
        public event Action<MapSwitchingEventArgs> OnSwitchStarted = delegate { };
        public event Action<MapSwitchingEventArgs> OnSwitchEnded = delegate { };
        
        /// <summary>
        /// Looked up again on every access rather than cached.
        /// </summary>
        private CameraBrain cameraBrain => Find.First<CameraBrain>();

        /// <summary>
        /// Collects the campaign, progression and character table, then subscribes to redirection
        /// changes and game restarts. A Campaign must exist here, because Subscribe is called on it
        /// directly.
        /// </summary>
        protected override void OnCreate()
        {
            // characterDataTable stays null when the world has no character table. Every method
            // that walks its Items needs one to be present.
            characterDataTable = Find.First<CharacterDataTable>() is CharacterDataTable table ?
                table : 
                default;
            
            campaign = Find.First<Campaign>();
            progression = Find.First<Progression>();
            campaign.Subscribe(nameof(campaign.Redirection), OnRedirectionSet);
            GetComponent<Kernel>().Subscribe<GameRestartEventArgs>(OnGameRestarting);
        }

        /// <summary>
        /// Reverses the subscriptions and cancels any switch in progress. Campaign is checked for
        /// null first because its lookup may have found nothing.
        /// </summary>
        protected override void OnDestroy()
        {
            if(campaign != null)
            {
                campaign.Unsubscribe(nameof(campaign.Redirection), OnRedirectionSet);
            }
            
            var kernel = GetComponent<Kernel>();
            kernel.Unsubscribe<GameRestartEventArgs>(OnGameRestarting);
            
            if (Find.First<NarrativeProgression>() is NarrativeProgression narrativeProgression)
            {
                narrativeProgression.Unsubscribe(nameof(narrativeProgression.CurrentNarrativeCompleted), OnNarrativeCompleted);
            }
            
            // A cancelled switch makes HandleRedirection catch OperationCanceledException and
            // return. OnSwitchEnded is then not raised, and the old location stays current.
            switchCancellationTokenSource?.Cancel();
        }
        
        public override void OnStart()
        {
            base.OnStart();
            
            // ??= keeps references found in OnCreate and only looks up the ones that are still
            // null.
            campaign ??= Find.First<Campaign>();
            progression ??= Find.First<Progression>();
            // OnStop or OnDestroy may have cancelled the previous source, so a fresh one keeps
            // later work from starting already cancelled.
            switchCancellationTokenSource = new CancellationTokenSource();
            locationFactory = new LocationFactory(gameObject.World, MapParent);
            
            // Removing before adding leaves exactly one restart handler, even though OnCreate
            // already subscribed.
            GetComponent<Kernel>().Unsubscribe<GameRestartEventArgs>(OnGameRestarting);
            GetComponent<Kernel>().Subscribe<GameRestartEventArgs>(OnGameRestarting);
            
            // Removing first keeps the one subscription OnCreate made, so each redirection
            // switches the map once.
            campaign.Unsubscribe(nameof(campaign.Redirection), OnRedirectionSet);
            campaign.Subscribe(nameof(campaign.Redirection), OnRedirectionSet);
            
            PlayAmbientSound();
            
            audioGlobalActor = gameObject.GetComponent<AudioGlobalActorComponent>();
            // The returned task is discarded, so OnStart carries on without waiting for a
            // redirection.
            _ = campaign.WaitForRedirection();

            if (gameObject.TryGetComponent(out InventoryManager inventory))
            {
                // OnPOIsUnlocked is registered as the callback for the NarrativeUnlockedPOIs
                // inventory. That callback is what sets up POIs unlocked by narratives.
                inventory.AddInventory(nameof(campaign.NarrativeUnlockedPOIs), OnPOIsUnlocked);
            }

            if (Find.First<NarrativeProgression>() is NarrativeProgression narrativeProgression)
            {
                // A completed narrative hides its characters again through OnNarrativeCompleted.
                narrativeProgression.Subscribe(nameof(narrativeProgression.CurrentNarrativeCompleted), OnNarrativeCompleted);
            }

            // The main menu's map is there: its camera focuses its first node.
            Find.First<EventManager>().MainMenuMapCreated?.Invoke(this);
        }

        /// <summary>
        /// An async void handler for the Redirection change. It cancels the previous switch before
        /// HandleRedirection creates a new token source, so only the latest redirection can finish.
        /// </summary>
        private async void OnRedirectionSet()
        {
            switchCancellationTokenSource?.Cancel();
            // When there is no current location, OldRedirection is null and the || stops before
            // CurrentLocation is dereferenced.
            Log.Assert(OldRedirection is null || OldRedirection.Destination != CurrentLocation.LocationData);
            await HandleRedirection(campaign.Redirection);
        }

        /// <summary>
        /// Only the SaveFilesProcessed state cancels a running switch. Every other restart state is
        /// ignored.
        /// </summary>
        private void OnGameRestarting(GameRestartEventArgs args)
        {
            switch(args.GameState)
            {
                case RestartGameMessage.State.SaveFilesProcessed:
                    switchCancellationTokenSource?.Cancel();
                    break;
            }
        }

        /// <summary>
        /// Mirrors OnStart by dropping the restart, narrative and redirection subscriptions and
        /// cancelling any switch in progress. Campaign must be non-null here.
        /// </summary>
        public override void OnStop()
        {
            var kernel = GetComponent<Kernel>();
            kernel.Unsubscribe<GameRestartEventArgs>(OnGameRestarting);
            
            if (Find.First<NarrativeProgression>() is NarrativeProgression narrativeProgression)
            {
                narrativeProgression.Unsubscribe(nameof(narrativeProgression.CurrentNarrativeCompleted), OnNarrativeCompleted);
            }

            switchCancellationTokenSource?.Cancel();
            campaign.Unsubscribe(nameof(campaign.Redirection), OnRedirectionSet);
        }
        
        /// <summary>
        /// Needs an AllConfigurations in the world. Without one, activeConfiguration is default and
        /// the parameter reads below dereference it.
        /// </summary>
        public override void OnActivate()
        {
            var activeConfiguration = Find.First<AllConfigurations>() is AllConfigurations config ?
                config.GetConfiguration(ConfigType.Game) :
                default;
            
            RevealFxTemplate = activeConfiguration.Parameters.GetParameterAsString("Map.RevealFx");
            RevealEffectOffsetTowardsCamera = activeConfiguration.Parameters.GetParameterAsFloat("Map.RevealOffsetTowardsCam");
            RevealEffectDefaultScale = activeConfiguration.Parameters.GetParameterAsFloat("Map.RevealDefaultScale");
            PlayMenuMusic();
        }
        
        /// <summary>
        /// When the ambient actor already exists, it is sent the stop action first, so PLAY
        /// restarts the sound instead of layering it.
        /// </summary>
        public void PlayAmbientSound()
        {
            if (AudioManager.Instance.HasActor(campaign.AmbientSound))
            {
                AudioManager.Instance.PerformAction(campaign.AmbientSound, stopAmbientSoundAction);
            }
            AudioManager.Instance.PerformAction(campaign.AmbientSound, VCSActionTypes.EnumAction.PLAY.ToString());
        }
        
        public void PlayMenuMusic()
        {
            // audioGlobalActor is assigned in OnStart, so before that this call does nothing.
            audioGlobalActor?.StartAction(VCSActionTypes.EnumAction.PLAY.ToString());
        }

        public override void OnDeactivate()
        {
            AudioManager.Instance.PerformAction(campaign.AmbientSound, VCSActionTypes.EnumAction.STOP.ToString());
        }

        public void Hide()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                var parameter = Parameter.Create(false);
                child.TrySendMessage(nameof(MeshMessages.Show), parameter);
                Find.First<Kernel>().Clock.Delay(parameter.ExecutedDurationInSeconds);
            }
        }
        
        public void Show()
        {
            for (var i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                child.TrySendMessage(nameof(MeshMessages.Show));
                GetComponent<Kernel>().Clock.Delay(transform.childCount * 0.01f);
            }
        }

        /// <summary>
        /// Requires characterDataTable. A character whose main POI has character data and whose
        /// IsOnMap(show) is true is added to that POI's node. When hiding, every other character is
        /// removed. When showing, characters for which IsOnMap returns false are left as they are.
        /// </summary>
        public void ToggleAllCharactersOnMap(bool show)
        {
            foreach(var data in characterDataTable.Items)
            {
                if(data.MainPoiOfCharacter?.CharacterData != null
                   && data.MainPoiOfCharacter.CharacterData.IsOnMap(show))
                {
                    // save is false, so showing characters this way never changes
                    // progression.UnlockedCharacters.
                    AddCharacterToNode(data.MainPoiOfCharacter.CharacterData, GetNodePoiParent(data.MainPoiOfCharacter), false);
                }
                else if(!show)
                {
                    RemoveCharacterFromNode(data);
                }
            }
        }

        private void OnNarrativeFinished(string narrativeId)
        {
            if (InventoryManager.Instance.Inventories[nameof(progression.NarrativeCompleted)].Contains(narrativeId))
            {
                return;
            }

            ToggleCharactersForNarrative(narrativeId, true);
        }

        /// <summary>
        /// Each character's node is searched for by its main POI name through the whole map
        /// hierarchy. Characters whose node is not on the loaded map are skipped.
        /// </summary>
        public void ToggleCharactersForNarrative(string narrativeId, bool show)
        {
            var characters = CampaignMapUtilities.GetCharactersFromNarrative(narrativeId);
            foreach (var character in characters)
            {
                // Requires every character returned for the narrative to have a
                // MainPoiOfCharacter.
                var node = gameObject.Find(character.MainPoiOfCharacter.PoiName, true);
                if (node == null) continue;

                if (show)
                {
                    AddCharacterToNode(character, node);
                }
                else
                {
                    RemoveCharacterFromNode(character);
                }
            }
        }
        
        /// <summary>
        /// Writes the initial-state customization into slot 1. For an active POI, slot 2 is
        /// cleared. For any other POI, slot 2 receives the final state under the Active
        /// customization name, so the mesh has a target state to move to. The reveal effect plays
        /// only when revealParameters is given.
        /// </summary>
        public void SetPoiCustomization(
            Game.Components.CampaignMap.Locations.Poi poi,
            int customization,
            PoiMeshParameters meshParameters,
            RevealParameters revealParameters)
        {
            GetComponent<Kernel>().SetFastValue(customization, "propStateCustomization",
                MeshHelper.GetCustomizationNameForState(poi.PropState, poi.State),
                meshParameters.initialState.Template.Name,
                poi.Mesh,
                1,
                nameof(meshParameters.initialState),
                meshParameters.initialState);
            if (poi.State == Poi.ActiveState.Active)
            {
                GetComponent<Kernel>().Unset(customization, 2, nameof(meshParameters.initialState));
            }
            else
            {
                GetComponent<Kernel>().SetFastValue(customization, "propStateCustomization",
                    MeshHelper.GetCustomizationNameForState(poi.PropState, Poi.ActiveState.Active),
                    meshParameters.finalState.Template.Name,
                    poi.Mesh,
                    2,
                    nameof(meshParameters.finalState),
                    meshParameters.finalState);
            }

            if (revealParameters != null)
            {
                PlayRevealEffect(poi, revealParameters);   
            }
        }
        
        /// <summary>
        /// Writes the final state into slot 4 and the initial state into slot 5 under the temporary
        /// key. It applies the initial template at once, then swaps to the final template later.
        /// </summary>
        public void SetPoiTemporaryCustomization(
            Poi poi,
            int customization,
            PoiMeshParameters meshParameters,
            RevealParameters revealParameters)
        {
            GetComponent<Kernel>().SetFastValue(customization, "propStateTempCustomization",
                MeshHelper.GetCustomizationNameForState(poi.PropState, Poi.ActiveState.Active),
                meshParameters.finalState.Template.Name,
                poi.Mesh,
                4,
                nameof(meshParameters.finalState),
                meshParameters.finalState);
            GetComponent<Kernel>().SetFastValue(customization, "propStateTempCustomization",
                MeshHelper.GetCustomizationNameForState(poi.PropState, Poi.ActiveState.Inactive),
                meshParameters.initialState.Template.Name,
                poi.Mesh,
                5,
                nameof(meshParameters.initialState),
                meshParameters.initialState);

            poi.CustomizeMeshAsync(meshParameters.initialState.Template.Name);

            // UpdateTemplate is not awaited. SetPoiTemporaryCustomization returns at once, and the
            // final template is applied only after the mesh has stayed hidden for
            // finalState.Duration.
            async void UpdateTemplate(string template)
            {
                poi.MeshParent.TrySendMessage<GameObject>(MeshMessages.Hide, poi.Mesh);
                await Find.First<Kernel>().Clock.WaitFor(meshParameters.finalState.Duration);
                poi.MeshParent.TrySendMessage<GameObject>(MeshMessages.Show, poi.Mesh);
                poi.CustomizeMeshAsync(template);
            }
            UpdateTemplate(meshParameters.finalState.Template.Name);
            
            if (revealParameters != null)
            {
                PlayRevealEffect(poi, revealParameters);   
            }
        }

        /// <summary>
        /// Needs at least one child, because the map's first child gives the camera's world centre.
        /// It reads camera_params from the InventoryManager on this object.
        /// </summary>
        public void UpdateMainCamera()
        {
            var oldPos = cameraBrain.State.Position;
            cameraBrain.State.WorldCentre = transform.GetChild(0).Position;
            (Vector3 relativePosition, Vector3 forward) cameraOverviewSetup;
            cameraOverviewSetup.relativePosition = GetComponent<InventoryManager>()["camera_params"]["pos.relative"];
            cameraOverviewSetup.forward = GetComponent<InventoryManager>()["camera_params"]["forward"];
            // The position is offset by pos.relative. Roll and yaw are reset to zero.
            cameraBrain.State.Position = oldPos + cameraOverviewSetup.relativePosition;
            cameraBrain.State.NominalOffset = cameraOverviewSetup.forward;
            cameraBrain.State.Roll = 0;
            cameraBrain.State.Yaw = 0;
            
            UpdateBoundingBox();
            UpdateShadowMapLight();
            
            // After 0.25 seconds the position saved at the start is put back, while the centre,
            // offset and angles set here remain.
            Find.First<Kernel>().Clock.Delay(0.25f, oldCamPosition => cameraBrain.State.Position = oldCamPosition, oldPos, dependentComponent: this);
        }
        
        /// <summary>
        /// Copies the camera's shadow-map light position and orientation onto every child of the
        /// map object named ShadowMapLight. It does nothing when the camera has no such light.
        /// </summary>
        private void UpdateShadowMapLight()
        {
            if (!(cameraBrain.Camera.ShadowMapLight is null))
            {
                var shadowMapLights = gameObject.Find(nameof(cameraBrain.Camera.ShadowMapLight), true).Children;

                for(int i=0; i<shadowMapLights.Count; i++)
                {
                    shadowMapLights[i].GetComponent<LightComponent>().Position = cameraBrain.Camera.ShadowMapLight.Position;
                    shadowMapLights[i].GetComponent<LightComponent>().Orientation = cameraBrain.Camera.ShadowMapLight.Orientation;
                }
            }
        }

        /// <summary>
        /// Without a target, a POI is picked from narrative progression and the camera offset is
        /// reset to camera_params forward.
        /// </summary>
        public void TryMoveCameraToPOI(Poi targetPoi = null)
        {
            if (targetPoi == null)
            {
                var progression = Find.First<Progression>();

                var lastUnlockedNarrativeId = progression.NarrativeUnlocked[^1];
                // Requires at least one unlocked narrative whose id has three or more characters.
                // Takes the second-to-last completed narrative sharing its first three characters,
                // the only one if one, else the last unlocked. With "ch2_05" last unlocked and
                // matches [ch2_01, ch2_02, ch2_03], the target is ch2_02; with [ch2_01], ch2_01.
                var lastInteractedNarrative = progression.NarrativeCompleted.Where(n => n.StartsWith(lastUnlockedNarrativeId.Substring(0, 3))).DefaultIfEmpty(lastUnlockedNarrativeId).TakeLast(2).First();

                targetPoi = MapPoiManager.Instance.GetPoiFromPointOfInterestList(lastInteractedNarrative);

                cameraBrain.State.NominalOffset = GetComponent<InventoryManager>()["camera_params"]["forward"];
            }

            var targetTransform = targetPoi.gameObject.Transform;
            var brainState = cameraBrain.State;

            // Moves the centre halfway toward the POI on each call. From (0,0,0) toward a POI at
            // (10,4,0), the centre becomes (5,2,0), and a second call makes it (7.5,3,0).
            cameraBrain.State.WorldCentre = Vector3.Lerp(brainState.WorldCentre, targetTransform.Position, 0.5f);
        }

        /// <summary>
        /// MapBounds is always rebuilt. The BoundingBox radius is changed only when that key
        /// already exists.
        /// </summary>
        private void UpdateBoundingBox()
        {
            const string radiusKeyName = "radius";
            MapBounds = new AxisBox2(cameraBrain.State.WorldCentre.Sizzle.XY, 5.0f);
            BoundingBox boundingBox = GetComponent<BoundingBox>();
            if (boundingBox.ContainsKey(radiusKeyName))
            {
                boundingBox.Alter(radiusKeyName, 5.0f);
            }
        }
        
        /// <summary>
        /// Scales the flash to the x scale of the character mesh found under the POI's mesh parent.
        /// A POI without character data keeps the scale 1.
        /// </summary>
        private void PlayFlashEffect(Poi poi)
        {
            float currentCharacterScale = 1.0f;
            if (poi.CharacterData != null)
            {
                var parameter = Parameter.Create();
                poi.MeshParent.Send(nameof(MeshMessages.FindMeshForCharacter), parameter, poi.CharacterData.Name, currentCharacterScale);
                currentCharacterScale = ((GameObject)parameter.Value).LocalScale.x;
            }
            
            int flashParticlesId = GetComponent<Kernel>().Instantiate(CampaignMapUtilities.FlashParticlesTemplate);
            GameObject flashParticlesInstance = flashParticlesId.FindFirstObjectByTypeTraverseHierarchy(flashParticlesId.FindFirstObjectByTypeTraverseHierarchy(DatabaseReference, nameof(DatabaseReference)));
            // The flash is placed at the centre of the POI mesh's world bounding box.
            flashParticlesInstance.LocalPosition = poi.Mesh.WorldBoundingBoxCentre;
            flashParticlesInstance.LocalScale = new Vector3(currentCharacterScale, currentCharacterScale, 1);
            
            GetComponent<Kernel>().Clock.Delay(0.3f, flashParticlesId =>
            {
                flashParticlesId.FindFirstObjectByTypeTraverseHierarchy(flashParticlesId.FindFirstObjectByTypeTraverseHierarchy(DatabaseReference, nameof(DatabaseReference)));
            }, flashParticlesId);
        }
        
        /// <summary>
        /// With an offset of 0.5, an exit point x of -3 gives a sign of -1, so z grows by 0.5. An
        /// exit point x of 2 lowers z by 0.5.
        /// </summary>
        private void PlayRevealEffect(Poi poi, RevealParameters parameters)
        {
            var effectPosition = poi.Mesh.WorldBoundingBoxCentre;
            effectPosition.z -= RevealEffectOffsetTowardsCamera * Mathf.Sign(poi.ExitPoint.x);
            // The POI mesh plays its own reveal, and a separate effect object is spawned at the
            // shifted position.
            poi.Mesh.Send(nameof(MeshMessages.PlayRevealFx), parameters);
            PlayRevealEffect(effectPosition, RevealEffectDefaultScale);
        }

        /// <summary>
        /// Resolves the effect template before spawning. RevealFxTemplate is used when it is set;
        /// otherwise the name comes from an asset load, and the spawn runs in that load's callback.
        /// </summary>
        private void PlayRevealEffect(Vector3 effectPosition, float effectScale)
        {
            async void RevealEffect(string template)
            {
                int revealEffectId = GetComponent<Kernel>().Instantiate(template);
                GameObject revealEffectInstance = revealEffectId.FindFirstObjectByTypeTraverseHierarchy(revealEffectId.FindFirstObjectByTypeTraverseHierarchy(DatabaseReference, nameof(DatabaseReference)));
                revealEffectInstance.LocalPosition = effectPosition;
                // The template's own scale is multiplied, not replaced.
                revealEffectInstance.LocalScale *= effectScale;

                await Find.First<Kernel>().Clock.WaitForSeconds(3);
                revealEffectId.FindFirstObjectByTypeTraverseHierarchy(revealEffectId.FindFirstObjectByTypeTraverseHierarchy(DatabaseReference, nameof(DatabaseReference)));
            }

            if (string.IsNullOrEmpty(RevealFxTemplate))
            {
                Find.First<Kernel>().LoadAsset<GameObject, string>(
                    CampaignMapUtilities.StateRevealParameters,
                    revealEffectName => RevealEffect(revealEffectName));
            }
            else
            {
                RevealEffect(RevealFxTemplate);
            }
        }
        
        /// <summary>
        /// Requires characterDataTable. Homeless characters are handled first.
        /// </summary>
        private void SetCharactersOnLocation()
        {
            if (currentLocation == null)
            {
                Log.Error(CampaignSwitchLogs.map, "Current location is null. unable to set characters on map!");
                return;
            }
            
            TryToPlaceHomelessCharacters();

            // Where is evaluated lazily as this loop runs, so a character that
            // TryToPlaceHomelessCharacters has just given a main POI is placed here too.
            foreach (var unlockedCharacterData in characterDataTable.Items.Where(character => character.MainPoiOfCharacter?.CharacterData != null))
            {
                TryToPlaceCharacter(unlockedCharacterData);
            }
        }

        /// <summary>
        /// Gets the characters without pois and attempts to place them in the current location in the order of their unlock narratives
        /// </summary>
        private void TryToPlaceHomelessCharacters()
        {
            // Uses the Campaign component on this object, not the campaign field. The candidate
            // POIs are those of the redirection's destination and its region that list any
            // characters.
            var campaign = GetComponent<Campaign>();
            var elligiblePois = campaign.Redirection.Destination.Pois.Concat(campaign.Redirection.Destination.Region.GetPois()).Where(p => !string.IsNullOrEmpty(p.Characters));
            var characters = characterDataTable.Items.Where(character => character.MainPoiOfCharacter?.CharacterData == null);

            // Returns after the first successful assignment, so one call gives at most one
            // character a main POI. A POI whose nodes are not on the current location is skipped.
            foreach (var poiData in elligiblePois)
            {
                var nodePOIs = currentLocation.GetNodePOIs(poiData);
                if (nodePOIs == null)
                {
                    continue;
                }

                foreach (var characterData in characters)
                {
                    if (!poiData.Characters.Contains(characterData.Name))
                    {
                        continue;
                    }

                    foreach (var poi in nodePOIs)
                    {
                        if (poi.PoiData == poiData)
                        {
                            // Looks up the data POI by name in the MapPoiManager's list.
                            // SingleOrDefault throws if two entries share the name.
                            characterData.MainPoiOfCharacter = Find.First<MapPoiManager>() is MapPoiManager poiManager ?
                                poiManager.CampaignPoiList.Items.SingleOrDefault(dataPoi => dataPoi.PoiName == poiData.PoiName) :
                                default;
                            
                            // A failed lookup leaves MainPoiOfCharacter null, so the character
                            // stays homeless and the search goes on.
                            if (characterData.MainPoiOfCharacter is null)
                            {
                                Log.Error($"No valid POI for character {characterData.Name}");
                                continue;
                            }
                            
                            Log.Info($"Assign {characterData.Name} to {poi.PoiDataName}.");
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends ActivateNode to each of the region's nodes found anywhere under the map, and skips
        /// names with no node.
        /// </summary>
        public void UnlockRegion(Region region)
        {
            for (int i = 0; i < region.Nodes.Length; i++)
            {
                var nodeObject = gameObject.Find(region.Nodes[i], true);
                if (nodeObject == null) continue;

                nodeObject.Send("ActivateNode", null);
            }
        }

        /// <summary>
        /// Requires a main POI for the character. Without a current location, the ?. chain yields
        /// null and nothing is placed.
        /// </summary>
        public void TryToPlaceCharacter(CharacterData characterData)
        {
            CampaignDataTable.PoiData poiData = characterData.MainPoiOfCharacter.gameObject.GetComponent<Poi>().PoiData;
            var node = GetNodePOIs(poiData)?.SingleOrDefault(poi => poi.PoiData == poiData).gameObject;
            if (node == null) return;
            
            AddCharacterToNode(characterData, node);
        }

        /// <summary>
        /// Hides the characters tied to the narrative that just completed.
        /// </summary>
        private void OnNarrativeCompleted(string narrativeId)
        {
            ToggleCharactersForNarrative(narrativeId, false);
        }
        
        private void OnPOIUnlocked(Poi poi)
        {
            if (currentLocation == null)
            {
                Log.Error(CampaignSwitchLogs.map, $"Current location not set in Map! Unable to find POI data");
                return;
            }
            
            var poiData = currentLocation.GetPOI(poi.name) ?? currentLocation.Redirection.Destination.Region.GetPOI(poi.name);
            Log.Assert(poiData != null, $"Cannot find POI - {poi.name} in the current loaded location.");

            if (!string.IsNullOrEmpty(poiData.UnlockNarration))
            {
                Find.First<Director>().ChangeNarrative(poiData.UnlockNarration, poi.gameObject);
            }

            if (poiData is FacilityData facility)
            {
                Find.First<Director>().PlayMovieFromPool(facility.BackgroundMovies?[Language.GetCultureInfo().Name], facility.MovieVolumeInDB);
            }
        }

        /// <summary>
        /// Handles a batch of newly unlocked POIs from the inventory. Only facility and POI entries
        /// are kept, then unlocked POIs with unlock narration from the previous redirection's
        /// region are added. The node setup runs once, after a short delay.
        /// </summary>
        private void OnPOIsUnlocked(List<CampaignDataTable.PoiData> newUnlockedPois)
        {
            if (currentLocation == null)
            {
                Log.Error(CampaignSwitchLogs.map, $"Current location not set in Map! Unable to setup narrative POIs.");
                return;
            }
            
            var newPoisToSetup = newUnlockedPois
                    .Where(poiData => poiData is FacilityData || poiData is POIData)
                    .ToList();

            if (currentLocation?.Redirection?.PrevRedirection != null)
            {
                newPoisToSetup.AddRange(currentLocation.Redirection.PrevRedirection.Destination.Region.GetPois().Where(poiData => !string.IsNullOrEmpty(poiData.UnlockNarration) && currentLocation.Redirection.PrevRedirection.Destination.IsUnlocked(poiData)));
            }
            
            var kernel = GetComponent<Kernel>();
            // The 0.1 second timer stops itself in its handler, so its body runs once.
            // currentLocation is read when the timer fires, not when the unlock arrives.
            var create = kernel.Clock.Timer(0.1f);
            create.Elapsed += (_) =>
            {
                kernel.Clock.Stop(create);
                IEnumerable<GameObject> nodes = currentLocation.NodesPOIs;
                foreach (var node in nodes)
                {
                    var poi = node.GetComponent<Poi>();
                    // The first unlocked entry of the same type as the node's POI data wins. Nodes
                    // with no match still get the button fix below.
                    var poiDataOfLocation = newPoisToSetup.FirstOrDefault(poiData => poiData.IsType(poi.PoiData));
                    if (poiDataOfLocation != null)
                    {
                        // An active POI takes the new data and shows a flash. An inactive POI that
                        // is not a facility also gets the reveal effect from
                        // CampaignRevealParameters.
                        if (poi.BaseState == Poi.ActiveState.Active)
                        {
                            poi.PoiData = poiDataOfLocation;
                            poi.ActivateMesh();
                            PlayFlashEffect(poi);
                        }
                        else if (!(poiDataOfLocation is FacilityData))
                        {
                            poi.ActivateMesh();
                            PlayFlashEffect(poi);
                            PlayRevealEffect(poi, GetComponent<CampaignRevealParameters>().poi);
                        }
                        
                        if(poiDataOfLocation is WorkshopData workshopData)
                        {
                            if(poi.PoiCoinButton != null)
                            {
                                poi.PoiCoinButton.Activate(AnimatorButton.State.AnimIdle);
                            }
                            if(poi.PoiCoinCounter != null)
                            {
                                poi.PoiCoinCounter.SetValue(0);
                            }
                            // Each matched workshop adds its per-sale revenue to the shared coin
                            // total. It raises the fly-over flag, which is cleared after 0.98
                            // seconds.
                            MapPoiManager.Instance.IsCoinFlyOverRunning = true;
                            MapPoiManager.CampaignRevenueCoins += workshopData.GetRevenuePerSaleCoins();

                            kernel.Clock.Delay(0.98f, () => { MapPoiManager.Instance.IsCoinFlyOverRunning = false; }, dependentComponent: this);
                        }
                        else if (poiDataOfLocation is FacilityData facility)
                        {
                            // A facility's background movie plays only when the POI is active. It
                            // is picked by the current culture name.
                            if (poi.State == Poi.ActiveState.Active)
                            {
                                Find.First<Director>().PlayMovieFromPool(facility.BackgroundMovies?[Language.GetCultureInfo().Name], facility.MovieVolumeInDB);
                            }
                        }
                    }
                    
                    if (poi.PoiPlateButton != null)
                    {
                        poi.MeshParent.Send<GameObject>(MeshMessages.FixButtonInside, poi.Mesh);
                    }
                }
            };
            kernel.Clock.Start(create);
        }

        /// <summary>
        /// Should be used to replace a character's home location when unlocking a narrative
        /// </summary>
        public void ReplaceCharacterHome(CharacterData newCharacter, Poi poi, bool forcePlace = false)
        {
            // Nothing is placed when there is no current location or no node carries the POI's
            // data. SingleOrDefault throws when more than one node does.
            var node = GetNodePOIs(poi.POIData)
                    ?.SingleOrDefault(p => p.POIData == poi.POIData)
                    ?.ParentPoiObject;
            
            // place the new character in a node
            if (node == null) return;
            
            AddCharacterToNode(newCharacter, node);
        }
        
        private void SetCharacterOnMap(string characterName, string nodeName)
        {
            CharacterData character = characterDataTable[characterName];
            if(character == null)
            {
                return;
            }

            GameObject node = gameObject.Find(nodeName, true);
            if (node == null) return;
            
            AddCharacterToNode(character, node);
        }

        /// <summary>
        /// Requires an entry for the character in MainPoiOfCharacters and a main POI. It hides the
        /// character in the node's CharacterPlate_01/CharacterSlot when that slot exists.
        /// </summary>
        public void RemoveCharacterFromNode(CharacterData characterData)
        {
            MapPoiManager.Instance.MainPoiOfCharacters[characterData].Update(characterData);
            
            var node = gameObject.Find(characterData.MainPoiOfCharacter.PoiName, true)?.Find("CharacterPlate_01/CharacterSlot");
            if (node != null)
            {
                node.Send<bool>(MeshMessages.ShowCharacterOnNode, false);
            }
        }
        
        /// <summary>
        /// A player character is never saved. Any other character is appended to UnlockedCharacters
        /// only when absent, and the list is replaced by a new instantiated one.
        /// </summary>
        private void AddCharacterToNode(CharacterData characterData, GameObject node, bool save = true)
        {
            MapPoiManager.Instance.MainPoiOfCharacters[characterData].Update(characterData);
            save &= !(characterData is CharacterPlayerData);
            if(save && progression.UnlockedCharacters.Contains(characterData) == false)
            {
                progression.UnlockedCharacters = InventoryManager.Instance.Instantiate(progression.UnlockedCharacters.Append(characterData).ToList<object>());
            }

            // The character is shown on the node whether or not it was saved.
            node.Send<CharacterData>(MeshMessages.ShowCharacterOnNode, characterData);
        }
        
        private void ShowCharacter(GameObject node, string meshName, bool clickable)
        {
            void ShowCharacterMesh(GameObject template)
            {
                string meshToShow = characterDataTable[meshName].Mesh;
                var characterSlot = Find.First<Kernel>().Instantiate<GameObject>(template, node);
                var attachedMesh = characterSlot.Find(meshToShow, true);
                attachedMesh.TryUpdate(nameof(CharacterController.RandomSpawn), true);
                if (clickable)
                {
                    var collider = node.AddComponent<CollisionShape>();
                    collider.SupportCollisions = true;
                    collider.IsClickable = true;
                    var intersection = collider.AddIntersection(AxisBox2Shape.Create(characterSlot));
                    intersection.SupportOnClick = true;
                }

                OnCharacterShown(node, attachedMesh);
            }
            new ConfigurationInventoryAccessor(GetComponent<Configurations>().CurrentLevel.Name)["characters.state.atlocation"]
                .CreateOrUpdateLoadAsync<GameObject, GameObject>(ShowCharacterMesh, DatabaseReference);
        }

        /// <summary>
        /// The world the map's objects are found and made in.
        /// </summary>
        private World DatabaseReference => gameObject.World;

        /// <summary>
        /// The redirection before the one that brought the map to its current location.
        /// </summary>
        private LocationRedirection OldRedirection => currentLocation?.Redirection?.PrevRedirection;

        /// <summary>
        /// Switches the map to the redirection's destination: the new location replaces the current
        /// one, then its characters are placed. A cancelled switch leaves the current location.
        /// </summary>
        private async Task HandleRedirection(LocationRedirection redirection)
        {
            // A new source per switch. OnRedirectionSet has already cancelled the previous one, so
            // only this switch's token stays live.
            switchCancellationTokenSource = new CancellationTokenSource();
            var args = new MapSwitchingEventArgs { LocationToSwitch = redirection.Destination };
            // Raised before loading starts. A switch that is cancelled afterwards raises no
            // matching OnSwitchEnded.
            OnSwitchStarted(args);
            try
            {
                var location = await locationFactory.CreateLocation(redirection.Destination, switchCancellationTokenSource.Token);
                location.Redirection = redirection;
                // The old location is disposed only after the new one has loaded, so a cancelled
                // load keeps it intact.
                currentLocation?.Dispose();
                CurrentLocation = location;
                // Runs after CurrentLocation is set, because character placement reads
                // currentLocation and its nodes.
                SetCharactersOnLocation();
            }
            catch (OperationCanceledException)
            {
                return;
            }
            OnSwitchEnded(args);
        }

        /// <summary>
        /// Null when no location is loaded, so callers must use ?. on the result.
        /// </summary>
        private IEnumerable<Poi> GetNodePOIs(CampaignDataTable.PoiData poiData) => currentLocation?.GetNodePOIs(poiData);

        /// <summary>
        /// The node a POI's character stands on.
        /// </summary>
        private GameObject GetNodePoiParent(Poi poi) => GetNodePOIs(poi.PoiData)?.SingleOrDefault(p => p.PoiData == poi.PoiData)?.ParentPoiObject;

        /// <summary>
        /// Moves the map to the location offset places from the one it is at (or moves to) in the
        /// campaign table's list; past either end nothing moves.
        /// </summary>
        public void ChangeLocationBy(int offset)
        {
            // A missing table gives an index of -1, and nothing moves.
            var locations = Find.First<CampaignDataTable>()?.Locations;
            // The pending redirection's destination comes first, so repeated calls step on from
            // the location being loaded.
            var current = campaign?.Redirection?.Destination ?? CurrentLocation?.LocationData;
            int index = locations == null || current == null ? -1 : locations.ToList().IndexOf(current);
            // With locations [A,B,C] and current B at index 1, offset +1 goes to C. Offset +2
            // gives 3, which is not below 3, so nothing happens. A current location not in the
            // list gives -1.
            if (index >= 0 && index + offset >= 0 && index + offset < locations.Count)
                NavigateToLocation(locations[index + offset]);
        }

        /// <summary>
        /// Moves the map to the location: the campaign's next redirection leads there.
        /// </summary>
        public void NavigateToLocation(CampaignDataTable.LocationData location)
        {
            // Builds a redirection that takes the previous one as an argument. The assignment
            // triggers OnRedirectionSet through the subscription. With no campaign nothing is
            // assigned.
            campaign?.Redirection = new LocationRedirection(location, campaign.Redirection);
        }
    }
}
