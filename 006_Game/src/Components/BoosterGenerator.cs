/*
 * Places booster objects at the start of a level and gives the matching items to the player.
 * OnStartActionHelper looks up the managers, the level, the booster settings and the tile spawner,
 * and builds a hidden event character that hides itself again when its animator reports a finished
 * move. Help blocks input while boosters are placed and announces when any were placed.
 * GenerateEventBooster puts a booster model onto the event character, creates the inventory item
 * and records both. Each update removes inherited render layers from pre-level boosters, and
 * OnStop closes the character selector save and removes the subscriptions.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Game.Items;
using Game.Scripts;
using Game.Scripts.Events;
using System.Collections.Generic;
using System.ComponentModel;

namespace Game.Components
{
    [Component("Components/Booster Generator")]
    public partial class BoosterGenerator : ActionHelperBase, IFastAccess
    {
        [Debug("Debug")]
        public static bool WinStreakAlwaysDisable { private get; set; }

        [Debug("Debug")]
        public static bool WinStreakAlwaysGenerate { private get; set; }

        [Category("References")]
        public GameObject PreLevelBoosterBlocker { set; private get; }

        public GameObject EventCharacterNode { private get; set; }

        public GameObject PrelevelBoosterParent { private get; set; }

        public List<GameObject> PreLevelBoosterSlots { private get; set; }

        public List<IInventoryItem> GeneratedBoosters { get; private set; }

        public string EventCharacterTemplateName { private get; set; }

        private bool done;
        private bool stageTransitionFinished;
        private bool eventBoostersGenerated;
        private bool safetyHelp;
        private List<GameObject> prelevelBoostersToPlace;
        private List<GameObject> merlinBoostersToPlace;
        private List<GameObject> placedInBoosters;
        private BoosterSettings settings;
        private Characters.CharacterSelector characterSelector;
        private Inventories.Inventory inventory;
        private PlayerSave playerSave;
        private Level level;
        private Tutorials.TutorialManager tutorialManager;
        private EventManager eventManager;
        private Scripts.Spawning.TileSpawner tileSpawner;
        private SocialEvents.EventActivity eventActivity;

        protected override void OnStartActionHelper()
        {
            // Opens a persistent character selector save through the profile data. OnStop closes
            // it again.
            characterSelector = gameObject.Root.Find("Managers", true).GetComponent<Managers.Profile>().Data.CreatePersistenceSave<Characters.CharacterSelector>(Level.kCharacterSelectorSaveFileName);
            inventory = gameObject.Root.Find("Managers", true).GetComponent<Managers.Inventory>().Inventory;
            playerSave = Script.Create<PlayerSave>(gameObject.Root.Find("Managers", true).GetComponent<Managers.Profile>().Data.ReadSave(Serialization.kPlayerSaveFile));
            level = gameObject.Root.Find("Level", true).GetComponent<Level>();
            settings = GetComponent<BoosterSettings>();
            tileSpawner = level.GetComponent<Scripts.Spawning.TileSpawner>();
            // All four lists are created here, so any code that runs before start would see them
            // as null.
            placedInBoosters = new List<GameObject>();
            prelevelBoostersToPlace = new List<GameObject>();
            GeneratedBoosters = new List<IInventoryItem>();
            merlinBoostersToPlace = new List<GameObject>();
            InitEventCharacter();
            if (level == null)
                throw new BehaviourException(this, "Makes sure that the Booster Generator is in the Level's main GameObject.", ErrorType.FaultyUsage);
        }

        private void InitEventCharacter()
        {
            GameObject eventCharacterGo = EventCharacterNode.Instantiate(EventCharacterTemplateName);
            eventCharacterGo.SetActive(false);
            var animator = eventCharacterGo.GetComponentInChildren<EmbeddedAnimatorComponent>();
            // The handler ignores every animator event except the character-move-ended event. On
            // that event it clears the animator's state transform and hides the character.
            animator.EventHandlers += (sender, e) =>
            {
                if (e.Event.Functor != Level.kOnCharacterMoveEndedEvent)
                    return;
                animator.Animator.ClearStateTransform();
                eventCharacterGo.SetActive(false);
            };
            EventCharacterNode.AddChild(eventCharacterGo);
        }

        private void OnMoveEnded()
        {
            eventActivity.CharactersSequenceFinished();
        }

        /// Called when a we stop the current script behaviour.
        public override void OnStop()
        {
            characterSelector?.CloseStorage();
            UnsubscribeEvents();
            base.OnStop();
        }

        protected override void OnUpdateActionHelper()
        {
            RestoreRenderLayers();
        }

        protected override async void Help()
        {
            eventActivity = eventManager.Activity as SocialEvents.EventActivity;

            // The checks short-circuit in this order: safety booster, then event booster, then
            // whether pre-game boosters are allowed. Any one of them being true is enough to go
            // ahead.
            if (ShouldGenerateSafetyBooster() || ShouldGenerateEventBooster() || settings.AllowPreGame)
            {
                var inputBlocker = eventManager.FastRequestPriority(Scripts.Events.EPriority.NORMAL);
                var inputScope = new InputBlockScope(inputBlocker);
                // Boosters are kept between events only when the event activity has begun and the
                // settings allow it.
                var havePlacedBooster = await PlaceBoostersAsync(eventActivity.HasBegun && settings.KeepBoostersBetweenEvents);
                // Disposing the scope after the await ends the input block that was requested just
                // before placement.
                inputScope.Dispose();
                if (havePlacedBooster)
                    eventManager.SendEvent(EventMessages.Events.PREGAME_BOOSTER_GENERATION_FINISHED);
            }
        }

        private void RestoreRenderLayers()
        {
            foreach (var booster in GeneratedBoosters)
            {
                // Runs every update, so pre-level booster visuals lose any render layers they
                // inherited again each frame.
                if (settings.IsPreLevelBooster(booster.Type))
                    booster.Visual.UninheritRenderLayers();
            }
        }

        private void StageTransitionFinished(Scripts.Stages.Stage currentStage)
        {
            stageTransitionFinished = true;
        }

        private void StageTransitionStarted(Scripts.Stages.Stage currentStage)
        {
            stageTransitionFinished = false;
        }

        private void UnsubscribeEvents()
        {
            if (gameObject.HasComponent<NativeComponent>())
                gameObject.GetComponent<NativeComponent>().PostEnable -= ResetGenerationState;

            // The inventory subscription is removed only when NoInventory is set.
            if (NoInventory)
                Managers.Inventory.Instance.InventoryInit -= OnInventoryInitialized;

            Managers.Profile.Instance.GetComponent<Scripts.Managers.ProfileManager>().ManagerInit -= ReadSaveFromSaveFile;

            eventManager?.RemoveEventListener(EV.EVENT_BOOSTERS_START_ANIM, OnBoosterAnimStarted);
            eventManager?.RemoveEventListener(EventMessages.Events.STAGE_TRANSITION_STARTED, currentStage => StageTransitionStarted(currentStage as Scripts.Stages.Stage));
            eventManager?.RemoveEventListener(EventMessages.Events.STAGE_TRANSITION_FINISHED, currentStage => StageTransitionFinished(currentStage as Scripts.Stages.Stage));
        }

        private void SetEventDarkening(bool enabled)
        {
            boosterTxt.Visible = enabled;
            LevelModel levelModel = blackBackground.GetComponent<LevelModel>();
            levelModel.ResetAll();
            SpriteRenderer spriteRenderer = blackBackground.GetComponent<SpriteRenderer>();
            // Adds a SpriteRenderer when there is none, then fits it to a 320 by 480 virtual
            // camera at unit scale.
            if (spriteRenderer == null)
                spriteRenderer = blackBackground.AddComponent<SpriteRenderer>();

            spriteRenderer.FillingType = ScreenMesh.EFillingType.Fit;
            spriteRenderer.VirtualCameraMinWidth = 320f;
            spriteRenderer.VirtualCameraMinHeight = 480f;
            blackBackground.transform.LocalScale = Vector3.One;

            // Screen casting is turned on when darkening is off, and off when darkening is on.
            InputHub.Instance.AdvancedScreenCast(!enabled);
        }

        private void StartEventAnimation()
        {
            // Shows the achievement text for each generated booster, using a zero position and
            // slot 0.
            foreach (var b in GeneratedBoosters)
                OnBoosterAnimStarted(b.Type, Vector2.Zero, 0);
        }

        private void GenerateEventBooster(Rewards.QuantifiedReward quantifiedReward)
        {
            var boosterType = (quantifiedReward as Rewards.BoosterReward).Type;
            // Using a bomb reward also sets the game manager's BombUsed flag before the booster is
            // generated.
            if (boosterType == Boosters.BoosterType.BOMB)
                Managers.GameManager.Instance.BombUsed = true;

            GenerateEventBooster(boosterType);
        }

        private void GenerateEventBooster(Boosters.BoosterType type)
        {
            var ppm = Managers.Profile.Instance.GetComponent<Scripts.Managers.ProfileManager>();
            // Until the profile has loaded, nothing is generated. ReadSaveFromSaveFile is first
            // removed and then added to ManagerInit, so repeated calls leave a single
            // subscription.
            if (!ppm.LoadProfileCompleted)
            {
                Managers.Profile.Instance.GetComponent<Scripts.Managers.ProfileManager>().ManagerInit -= ReadSaveFromSaveFile;
                Managers.Profile.Instance.GetComponent<Scripts.Managers.ProfileManager>().ManagerInit += ReadSaveFromSaveFile;
                return;
            }

            GameObject sourceObject = settings.Generators[type].SourceObject;
            if (sourceObject != null)
            {
                eventCharacterGo.SetActive(true);
                eventActivity.MarkCharacterForMove(type, sourceObject);
                Vector2 targetScreenPoint = sourceObject.transform.OwnWorldToScreenPoint(Vector2.Zero);
                BoosterGeneratorData boosterGeneratorData = settings.Generators[type];
                var boosterObjectName = boosterGeneratorData.GetObjectName();
                // The model is taken from the event character's BoosterA node by the generator
                // data's object name. It is then parented to the skeleton's base skin and placed
                // at the screen point of the source object.
                GameObject boosterObject = eventCharacterGo.FindGameObject("BoosterA").FindGameObject(boosterObjectName);
                boosterObject.SetActive(true);
                boosterObject.ParentGo(EventCharacterNode.Find("AnimationSkeleton/Base Skin2", true));
                boosterObject.transform.ScreenPosition = targetScreenPoint;
                InventoryItem item = inventory.CreateItem(type, false);
                if (type == Boosters.BoosterType.BOMB)
                {
                    // Bomb items record the ID of the first available or unlockable character. The
                    // attribute is skipped when there is no such character.
                    Game.Characters.BaseCharacter firstAvailableOrUnlockableCharacter = characterSelector.GetFirstAvailableOrUnlockableCharacter();
                    if (firstAvailableOrUnlockableCharacter != null)
                        item.SetRuntimeAttribute(Boosters.BombBooster.kCharacterIdAttributeName, firstAvailableOrUnlockableCharacter.ID);
                }
                var placeHolder = blackBackground.FindGameObject("Placeholder");
                Vector2 position = placeHolder.transform.ScreenPosition;
                // SetupInitialValues attaches the model to this generator's object at scale 1, and
                // only then is the placeholder's screen position applied.
                SetupInitialValues(boosterObject, gameObject, 1);
                SetupPrelevelBoosterPosition(boosterObject, position);
                TileSelector tileSelector = boosterObject.GetComponent<TileSelector>();
                if (tileSelector != null)
                    tileSelector.IsReadOnly = true;
                BoosterBehaviour boosterBehaviour = boosterObject.GetComponent<BoosterBehaviour>();
                if (boosterBehaviour != null)
                    boosterBehaviour.Behaviour = boosterGeneratorData.GetBehaviour<BoosterBehaviour>(item);

                //Booster automatically copy RenderLayers from the board edges.
                boosterObject.UninheritRenderLayers();
                // The model is drawn two layers above the darkened objects and starts at zero
                // scale.
                boosterObject.RenderLayers = RenderLayers.AllDarkenedObjects + 2;
                var blocker = boosterObject.GetComponentInChildren<Collider2D>();
                boosterObject.transform.LocalScale = Vector3.Zero;
                if (blocker != null)
                {
                    // Each OR adds one physics type to the disabled set, so folded, brick, rock
                    // and super-rock bodies no longer interact with the collider.
                    blocker.DisabledPhysicsTypes |= CollidablePhysicsBody.FoldedType;
                    blocker.DisabledPhysicsTypes |= CollidablePhysicsBody.BrickType;
                    blocker.DisabledPhysicsTypes |= CollidablePhysicsBody.RockType;
                    blocker.DisabledPhysicsTypes |= CollidablePhysicsBody.SuperRockType;
                }
                boosterObject.RecreateRendererList(true);
                // The contains check means the same object is listed only once, even if it is
                // generated again.
                if (!placedInBoosters.Contains(boosterObject))
                    placedInBoosters.Add(boosterObject);

                // The slot index is the count before the item is added. The first booster goes to
                // index 0, the second to index 1, and so on.
                settings.AddInGameBooster(GeneratedBoosters.Count, boosterObject);
                GeneratedBoosters.Add(item);
                return;
            }
            Diagnostics.Log($"Event source object was null when generating booster of type {type}.", Diagnostics.LogLevel.Error);
        }

        private void RestoreBoosterTileToDefault(Scripts.Tile tile)
        {
            // Builds a default tile from the intro template at the same coordinate and swaps it in
            // for the booster tile.
            Tile defaultTile = Tile.CreateTile(GameObjectUtility.GetTemplate(tileSpawner.TilePrefab, Level.kIntroRylieTileTemplateName), tile.Coord);
            tileSpawner.ReplaceTile(tile, defaultTile, true);
        }

        private void SetupInitialValues(GameObject booster, GameObject parent, float scale)
        {
            // Copies this generator's enabled state and sets x and y to the given scale with z
            // kept at 1. It then attaches the booster and rebuilds its renderers.
            booster.Enabled = gameObject.Enabled;
            booster.transform.LocalScale = new Vector3(scale, scale, 1);
            booster.AttachNode(parent);
            booster.RecreateRendererList(true);
        }

        private void SetupPrelevelBoosterPosition(GameObject booster, Vector2 screenPosition)
        {
            var smr = booster.GetComponent<ScreenMeshRenderer>();
            if (smr != null)
            {
                // A booster with a ScreenMeshRenderer gets its own ClippingInfo that shares the
                // Level's clipping settings. Its outer border sits just inside the canvas minimum:
                // with Minimum.x equal to -1, the border is 0.9.
                smr.ClipInfo = new ClippingInfo();
                smr.ClipInfo.Clipping = gameObject.Root.Find("Level", true).GetComponentInChildren<ScreenMeshRenderer>().ClipInfo.Clipping;
                Ixtarex.Engine.Vector2 minScreen = ScriptingCanvasFit.Minimum;
                smr.ClipInfo.OuterBorderinScreenCoordinates = -minScreen.x - 0.1f;
            }
            // With a non-zero outer border, the position is treated as a fraction of the screen.
            // It is multiplied by the screen size and converted to clipping-screen coordinates.
            // Otherwise the position is used unchanged.
            Vector2 screenPositionLimit = smr != null && smr.ClipInfo.OuterBorderinScreenCoordinates != 0 ? new Vector2(ScriptingUtility.ConvertToClippingScreen(Ixtarex.Engine.Input.screenWidth * screenPosition.x), ScriptingUtility.ConvertToClippingScreen(Ixtarex.Engine.Input.screenHeight * screenPosition.y))
                                                                                           : screenPosition;
            booster.transform.ScreenPosition = screenPositionLimit;
            var bs = booster.GetComponent<BoosterStateManager>();
            // The RESTING state is resolved from its name, ignoring case, into the state manager's
            // integer state.
            int state = (int)ScriptingEnums.ConvertStringToEnumValue(typeof(BoosterStateManager.BoosterBehaviourStates), "RESTING", true);
            bs.CurrentState = state;
            // The move path starts at the converted position with z set to 0, or at the current
            // position when there is no ScreenMeshRenderer.
            Vector3 initialPosition = smr != null ? new Vector3(screenPositionLimit.x, screenPositionLimit.y, 0) : booster.transform.Position;
            var mpc = booster.GetComponent<MovePathComponent>();
            if (mpc == null)
                mpc = booster.AddComponent<MovePathComponent>();
            mpc.InitialPosition = initialPosition;
        }

        private void OnBoosterAnimStarted(Boosters.BoosterType boosterType, Vector2 screenPosition, int slot)
        {
            // Only these four types show an achievement text. Any other type shows nothing.
            switch (boosterType)
            {
                case Boosters.BoosterType.BOMB:
                    AchievementText.AddAchievementText(Game.Localization.GetString(Managers.Texts.KEY_RESERVED_BOMB));
                    break;
                case Boosters.BoosterType.LIGHT:
                    AchievementText.AddAchievementText(Game.Localization.GetString(Managers.Texts.KEY_RESERVED_SUNSHINE));
                    break;
                case Boosters.BoosterType.LINE_BLAST:
                    AchievementText.AddAchievementText(Game.Localization.GetString(Managers.Texts.KEY_RESERVED_LINE_BLAST));
                    break;
                case Boosters.BoosterType.RAINBOW_BLAST:
                    AchievementText.AddAchievementText(Game.Localization.GetString(Managers.Texts.KEY_RESERVED_RAINBOW_BLAST));
                    break;
            }
        }

        private void SpawnVFX(GameObject booster, string vfx, string renderLayers = "Menu + 1")
        {
            // Spawns the effect under the booster two layers above Menu and makes the booster's
            // model inherit render layers.
            GameObject boosterVFX = Resources.Instance.InstantiatePrefab("VFX/" + vfx, booster, 0, RenderLayers.Menu + 2);
            booster.Find("Skin/Model", true).InheritRenderLayers();
            EmbeddedParticleEmitter emitter = boosterVFX.GetComponent<EmbeddedParticleEmitter>();
            // The emitter is searched for on the effect's root first and then in its children. It
            // gets the render layers given by name, which default to "Menu + 1".
            if (!emitter)
                emitter = boosterVFX.GetComponentInChildren<EmbeddedParticleEmitter>();
            emitter.RenderLayers = renderLayers;
            booster.RecreateRendererList(true);
        }
    }
}
