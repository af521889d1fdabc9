using Game.Components;
using Game.DataTables;
using Game.Scripts.BoardElements;
using Game.Scripts.Conditions;
using Game.Scripts.Destructible;
using Game.Scripts.Events;
using Game.Scripts.Powerups;
using Game.Scripts.Spawning;
using Game.Scripts.Stages;
using Game.Scripts.TapLogic;
using Game.Tracking;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using static Ixtarex.Util.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reactive;
using System.Reactive.Subjects;

namespace Game.Scripts
{
    [Component("Scripts/Level")]
    public partial class Level : Component, IFastAccess
    {
        #region Fields

        [NonSerialized] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private TileSpawner tileSpawner;
        [NonSerialized] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private GameObject safeTileArea;
        [NonSerialized] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private GameObject skillBlockerAreas;
        [NonSerialized] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int moves;
        [NonSerialized] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string skillType;
        [NonSerialized] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private Difficulty difficulty;
        [NonSerialized] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private EndType topEndType;
        [NonSerialized] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private bool isLoaded;
        [NonSerialized] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private LevelData data;
        [NonSerialized] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly List<Tile> allTiles = new List<Tile>();
        [NonSerialized] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private IEnumerable<ICollectable> allCollectable;
        [NonSerialized] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private GameObject tilesParentObj;
        [NonSerialized] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private bool areTilesMoving;
        [NonSerialized] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private bool frozen;
        [NonSerialized] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private List<TileCollectionCondition> boardTileConditions;

        [NonSerialized] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private DeferredAction onLevelLoaded;
        
        private const string kReferencesCategory = "References";

        /// <summary>
        /// The names under which a board item's animation registers its idle and level-end clips.
        /// </summary>
        public const string ANIM_IDLE_NAME = "level_idle";
        public const string ANIM_LEVEL_END_NAME = "level_end";

        private readonly Dictionary<Cluster, List<Tile>> clustersToCollect = new Dictionary<Cluster, List<Tile>>();
        private readonly Dictionary<Cluster, InputBlockScope> collectInputBlocks = new Dictionary<Cluster, InputBlockScope>();

        [NonSerialized] private GameSettings gameSettings;

        private StagedLevel stagedLevel;

        private AxisBox2? levelBoundingBox;
        private AxisBox3? localSafeArea;
        private AxisBox3? globalSafeArea;
        private InputHandler inputHandler;
        private InputBlockScope delayedCollectInputBlock;
        private InputBlockScope loadingInputBlock;
        private readonly AsyncSubject<Unit> whenInputAvailable = new AsyncSubject<Unit>();

        // Renderers get an explicit sorting order from DefaultSortingLayerOrder up; a meta skill's
        // order counts only above DefaultSortingMetaSkillOrder.
        private const int DefaultSortingLayerOrder = 0;
        private const int DefaultSortingMetaSkillOrder = 0;
        private MetaSkillOrder metaSkillBasedOrder;

        private bool shuffleFlowEnabled;
        private bool enableShuffleVFX = true;
        private bool enableGemSelectPowerupFX = true;
        private bool tutorialAffectsTileReplacement;

        /// <summary>
        /// The sorting order a meta skill gives the tiles it replaces.
        /// </summary>
        private struct MetaSkillOrder
        {
            public int SortingOrder;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public TileSpawner TileSpawner
        {
            set
            {
                tileSpawner = value;
                // Reads data, so data must be set before this setter runs; the spawner receives a
                // new list of the tiles available at this moment.
                tileSpawner.TilesOnStageInSafeArea = TilesOnStageInSafeArea;
                tileSpawner.FirstTileType = data.FirstTileType;
                tileSpawner.OnTileCreated = tile =>
                {
                    // AddTile reparents again, so a created tile is registered and subscribed like
                    // any other.
                    tile.transform.SetParent(tilesParentObj.transform, true);
                    tile.EnableRenderers();
                    AddTile(tile);
                };
            }
        }

        [Category(kReferencesCategory)]
        public GameObject SafeTileArea
        {
            set => safeTileArea = value;
        }

        [Category(kReferencesCategory)]
        public GameObject SkillBlockerAreas
        {
            set => skillBlockerAreas = value;
        }

        [Browsable(false)]
        public int Moves
        {
            set => moves = value;
        }

        [Browsable(false)]
        public string SkillType
        {
            set => skillType = value;
        }

        [Browsable(false)]
        public Difficulty Difficulty
        {
            set => difficulty = value;
        }

        [Browsable(false)]
        public EndType TopEndType
        {
            set => topEndType = value;
        }

        private readonly List<RigidBody2D> frozenBodies = new List<RigidBody2D>();
        private readonly List<Catenary2D> frozenCatenaries = new List<Catenary2D>();

        public bool IsLoaded
        {
            get => isLoaded;
            private set => isLoaded = value;
        }

        public LevelData Data
        {
            get => data;
            private set => data = value;
        }

        public List<Tile> AllTiles => allTiles;

        public IEnumerable<ICollectable> AllCollectable
        {
            // The cached value is a deferred LINQ query over allTiles, so each enumeration sees
            // tiles added or removed since.
            get => allCollectable ?? (allCollectable = AllTiles.OfType<ICollectable>());
            private set => allCollectable = value;
        }

        public IEnumerable<IDarkenable> Darkenables => AllTiles.OfType<IDarkenable>();

        public GameObject TilesParentObj
        {
            get => tilesParentObj;
            private set => tilesParentObj = value;
        }

        /// <summary>
        /// The board's columns and rows of cells: the distinct positions of its spawning points
        /// across and down.
        /// </summary>
        public int Width => SpawningColumns().Count;

        public int Height => SpawningRows().Count;

        /// <summary>
        /// The object the tiles lie on; the level-end bombs are laid on it at their cells.
        /// </summary>
        public GameObject BackgroundTile => TilesParentObj;

        /// <summary>
        /// The level's settings as its editor sets them, the ones its conditions read (the tile
        /// tags by name).
        /// </summary>
        public CampaignLevelSettings TemplateEditorData => Find.First<GameLogic>().CampaignLevelSettings;

        /// <summary>
        /// The transform of the level's content, the object that holds the whole level.
        /// </summary>
        public Transform Content() => GameObject.Transform;

        /// <summary>
        /// The first of the level's tiles with the tag; null when none has it.
        /// </summary>
        public Tile FindTileWithTag(string tag) => AllTiles.FirstOrDefault(t => t.Tag == tag);

        /// <summary>
        /// The tile bound to the spawning point of column x and row y (row 0 at the top); null
        /// when the cell is off the board or holds no tile.
        /// </summary>
        public Tile GetTileAtOrNull(int x, int y)
        {
            var columns = SpawningColumns();
            var rows = SpawningRows();
            if (x < 0 || y < 0 || x >= columns.Count || y >= rows.Count)
                return null;
            return AvailableTiles.FirstOrDefault(t => t.SpawningPoint != null
                && t.SpawningPoint.transform.position.X == columns[x] && t.SpawningPoint.transform.position.Y == rows[y]);
        }

        private List<float> SpawningColumns() =>
            GameObject.GetComponentsInChildren<SpawningPoint>().Select(p => p.transform.position.X).Distinct().OrderBy(x => x).ToList();

        private List<float> SpawningRows() =>
            GameObject.GetComponentsInChildren<SpawningPoint>().Select(p => p.transform.position.Y).Distinct().OrderByDescending(y => y).ToList();

        /// <summary>
        /// Max over int? skips nulls, so this is null when no available tile has a cluster; sizes
        /// 3, none and 5 give 5.
        /// </summary>
        public int? LargestClusterToCollect => AvailableTiles.Select(GetCluster).Max(c => c?.Count);

        /// <summary>
        /// The clusters a tap can collect now: the distinct clusters of the available tiles.
        /// </summary>
        public IEnumerable<Cluster> PossibleClusters => AvailableTiles.Select(GetCluster).Where(c => c != null).Distinct();

        /// <summary>
        /// True while any cluster is still waiting in clustersToCollect.
        /// </summary>
        public bool IsCollecting => clustersToCollect.Count != 0;

        public bool AreTilesMoving
        {
            get => areTilesMoving;
            private set => areTilesMoving = value;
        }

        public bool Frozen
        {
            get => frozen;
            private set => frozen = value;
        }

        public List<TileCollectionCondition> BoardTileConditions
        {
            get => boardTileConditions;
            private set => boardTileConditions = value;
        }

        /// <summary>
        /// Builds a new list on every read.
        /// </summary>
        public List<Tile> TilesOnStageInSafeArea => AvailableTiles.ToList();

        public IEnumerable<Tile> AvailableTiles => AllTiles.Where(t => !t.IsBeingCollected);

        public IEnumerable<Tile> AvailableBalls => AvailableTiles.Where(t => !t.IsPowerup);

        public IEnumerable<Tile> AvailableBallsForSkill =>
            AvailableBalls.Where(t => !(t.GetComponent<TileLifeCycleHandler>() is IFallingTile));

        /// <summary>
        /// Tiles carrying a powerup or tagged as frozen items are never offered for replacement.
        /// </summary>
        public IEnumerable<Tile> ReplaceableBalls =>
            AvailableTiles.Where(t => !t.IsPowerup && t.Tag != Attachment.FrozenItemType);

        /// <summary>
        /// The camera that shows the board: the level's own, until a camera activator swaps it.
        /// </summary>
        public CameraComponent MainCamera { get; set; }

        /// <summary>
        /// Raised when a tile joins the level's tiles.
        /// </summary>
        public event Action<Tile> OnTileAdded;

        /// <summary>
        /// Raised when a cluster's collection has ended.
        /// </summary>
        public event Action<Cluster> OnClusterCollected;

        /// <summary>
        /// Called when a move has finished: no cluster is left to collect.
        /// </summary>
        public Action MoveFinishedCallback { get; set; }

        /// <summary>
        /// The beaver stubs on the level.
        /// </summary>
        public List<Beaver.Stub> Stubs => GameObject.GetComponentsInChildren<Beaver.Stub>().ToList();

        /// <summary>
        /// The level's tiles by their tag, built on every read.
        /// </summary>
        public Dictionary<string, List<Tile>> tilesByTag =>
            AllTiles.Where(t => t.Tag != null).GroupBy(t => t.Tag).ToDictionary(g => g.Key, g => g.ToList());

        /// <summary>
        /// Emits once the board is created and then completes, so a later subscriber still hears it.
        /// </summary>
        public IObservable<Unit> WhenInputAvailable => whenInputAvailable;

        /// <summary>
        /// Returns a default box until a global safe area is set.
        /// </summary>
        public AxisBox3 SafeArea => globalSafeArea ?? default(AxisBox3);

        /// <summary>
        /// The cluster the world's clusterizer holds for the tile, or null when it holds none.
        /// </summary>
        private Cluster GetCluster(Tile tile)
        {
            Clusterizer clusterizer = Find.First<Clusterizer>();
            return tile != null && clusterizer != null && clusterizer.AllClusters.TryGetValue(tile, out Cluster cluster) ? cluster : null;
        }
        #endregion
 
        #region Level Creation and Transitions

        public override void OnStart()
        {
            // Stays null when the level has no StagedLevel; OnStart then runs the
            // transition handler itself.
            stagedLevel = GameObject.GetComponentInChildren<StagedLevel>();

            // The board takes no taps until the game logic allows them, once the level is loaded.
            inputHandler = Find.First<InputHandler>();
            loadingInputBlock = new InputBlockScope(inputHandler);

            // This runs before any stage event can fire, because it loads data, the tiles parent
            // and the camera that OnStageTransitionFinished relies on.
            CreateTopScene();

            IsLoaded = false;

            if (stagedLevel != null)
            {
                EventManager.Instance.OnStageTransitionFinished += OnStageTransitionFinished;
                EventManager.Instance.UI_OnLevelRequirementsHidden += OnLevelRequirementsHidden;
            }
            else
            {
                // No stage will report a finished transition, so the board is set up at once with
                // no stage.
                OnStageTransitionFinished(null);
            }
        }

        public override void OnUpdate()
        {
            Bot.TilesDebugging.OnTopLevelUpdated(this);
            RaiseTilesReachedSpeedZero();

            // While frozen, every update puts each recorded body and catenary back to its saved
            // local transform, so nothing drifts until UnfreezeBoard.
            if (Frozen)
            {
                // Iterates a copy because dead entries are removed from the list inside the loop.
                foreach (var rigidBody2D in frozenBodies.ToList())
                {
                    // && binds tighter than ||, so an entry is dropped when it is null, has no
                    // object, or its object is destroyed with neither a parent nor a world.
                    if (rigidBody2D == null ||
                        rigidBody2D.GameObject == null ||
                        rigidBody2D.GameObject.Destroyed && rigidBody2D.GameObject.Parent == null &&
                        rigidBody2D.GameObject.World == null)
                    {
                        frozenBodies.Remove(rigidBody2D);
                    }
                    else
                    {
                        // A destroyed object that still has a parent hands the component over to
                        // that parent, so the body keeps being held.
                        if (rigidBody2D.GameObject.Destroyed && rigidBody2D.GameObject.Parent != null)
                        {
                            rigidBody2D.GameObject.Parent.AddComponent(rigidBody2D);
                        }

                        rigidBody2D.transform.localPosition = rigidBody2D.SavedLocalPosition;
                        rigidBody2D.transform.localRotation = rigidBody2D.SavedLocalRotation;
                        rigidBody2D.transform.localScale = rigidBody2D.SavedLocalScale;
                    }
                }

                foreach (var catenary2D in frozenCatenaries.ToList())
                {
                    if (catenary2D == null ||
                        catenary2D.GameObject == null ||
                        catenary2D.GameObject.Destroyed && catenary2D.GameObject.Parent == null &&
                        catenary2D.GameObject.World == null)
                    {
                        frozenCatenaries.Remove(catenary2D);
                    }
                    else
                    {
                        if (catenary2D.GameObject.Destroyed && catenary2D.GameObject.Parent != null)
                        {
                            catenary2D.GameObject.Parent.AddComponent(catenary2D);
                        }

                        catenary2D.transform.localPosition = catenary2D.SavedLocalPosition;
                        catenary2D.transform.localRotation = catenary2D.SavedLocalRotation;
                        catenary2D.transform.localScale = catenary2D.SavedLocalScale;
                    }
                }
            }
        }

        public override void OnStop()
        {
            AllowInput();

            if (stagedLevel != null)
            {
                EventManager.Instance.OnStageTransitionFinished -= OnStageTransitionFinished;
                EventManager.Instance.UI_OnLevelRequirementsHidden -= OnLevelRequirementsHidden;
            }

            // Copied first, because destroying a tile detaches it from the family being
            // enumerated.
            foreach (var tile in GameObject.GetComponentsInChildren<Tile>().ToList())
            {
                DestroyTileGameObject(tile);
            }
        }

        private void CreateTopScene()
        {
            Debug.Assert(LevelMetadataManager.ASAS != null);
            LevelMetadataManager.Target(LevelMetadataManager.ASAS.CurrentLevel);

            safeTileArea = GameObject.GetComponentInChildren<SafeTileArea>()?.gameObject;
            skillBlockerAreas = GameObject.GetComponentInChildren<SkillBlockerAreas>()?.gameObject;
            // No null check here: a level without a TilesParent fails at this line.
            tilesParentObj = GameObject.GetComponentInChildren<TilesParent>().gameObject;

            // A LevelData assigned earlier is kept; the lookup only fills an empty field.
            if (data == null)
            {
                data = GameObject.GetComponentInChildren<LevelData>();
            }

            var currCamera = State.GetCamera();

            // The level's own camera takes the current camera's pose before becoming the stage
            // camera, so the switch shows no jump.
            var camera = GameObject.GetComponentInChildren<CameraComponent>();
            camera.transform.position = currCamera.transform.position;
            camera.transform.rotation = currCamera.transform.rotation;
            MainCamera = camera;
            Stage.Instance.Camera = camera;
        }

        private void CreateLevel()
        {
            if (tileSpawner != null)
            {
                BoardInitializer.InitializeFallingBoard(tileSpawner, data);

                var allSpawningPoints = GameObject.GetComponentsInChildren<SpawningPoint>().ToList();

                // Snaps each tile that is bound to a spawning point onto that point's position
                // after the falling board is initialized.
                for (int i = 0; i < allSpawningPoints.Count; ++i)
                {
                    SpawningPoint spawningPoint = allSpawningPoints[i];

                    Tile tile = AllTiles.FirstOrDefault(t => t.SpawningPoint == spawningPoint);
                    if (tile != null)
                        tile.GameObject.WorldPosition = spawningPoint.transform.position;
                }
            }

            var destructibleItems = new List<DestructibleItem>();
            GameObject.GetComponentsInChildren<Tile>(false).ForEach(component =>
            {
                var destructibleItem = component.GetComponent<DestructibleItem>();

                if (destructibleItem != null)
                {
                    destructibleItems.Add(destructibleItem);
                }
            });

            switch (topEndType)
            {
                case EndType.Objective:
                    HUD.Instance.opener = ObjectivesManager.Instance.Open;
                    break;
                case EndType.End:
                    // In an edit session the edit-mode end screen opens; otherwise the summary is
                    // labeled like "Chapter3 - Level7" and points to "MapScene_3".
                    HUD.Instance.opener = SpawnManager.Instance?.AttachSession == AttachSession.Edit ? (Action) (() => EditModeEndType.Instance.Open()) : (Action) (() => EndSummary.Instance.Init($"Chapter{data.Chapter} - Level{data.Level}", $"MapScene_{data.Chapter}"));
                    break;
            }

            EventManager.FirePositionTileEvent(new List<Component> { this, tilesParentObj.GetComponent<TilesParent>() });

            if (SpamControl.Instance.IsLimitReached(Analytics.kLoadingLevel))
            {
                State.GetCamera().gameObject.GetComponentInChildren<DisableCache>().enabled = false;
                State.LightInstance.gameObject.GetComponentInChildren<DisableCache>().enabled = false;
            }

            // IsLoaded is set before onLevelLoaded runs, so its callback sees the level as loaded.
            isLoaded = true;
            onLevelLoaded?.Invoke();
            whenInputAvailable.OnNext(Unit.Default);
            whenInputAvailable.OnCompleted();

            // The environment loads in a coroutine after the board exists, so it does not delay
            // the loaded callback.
            State.StartCoroutine(LoadLevelEnvironment());
        }

        private void OnStageTransitionFinished(Stage stage)
        {
            var tileCollectionConditions = new List<TileCollectionCondition>();

            var levelStageConditions = GameObject.GetComponentsInChildren<TileCollectionCondition>();

            foreach (var tc in levelStageConditions)
            {
                tileCollectionConditions.Add(tc);
            }

            // A skillCaptainController condition with a goal of 0 is removed from its object.
            CorrectSkillRemaining((tileCondition) =>
            {
                if (tileCondition.TileTypeToCollect == TileType.skillCaptainController && tileCondition.TargetAmount == 0)
                    tileCondition.GameObject.RemoveComponent(tileCondition);
            });

            BoardTileConditions = new List<TileCollectionCondition>(tileCollectionConditions);

            var conditionHandler = State.GetConditionHandler();

            // With no board conditions the handler is asked at once, because no tile collection
            // will trigger the check later.
            if (BoardTileConditions.Count == 0)
            {
                conditionHandler.CheckCompletedConditions();
            }

            DarkOverlay.Instance.CutoutSource = this;

            StateManager.topLevel = this;
            Coroutine tween;

            if (GameApplication.levelIsLoaded)
            {
                if (data.BoardType == BoardType.Falling)
                {
                    // IsLoaded keeps a falling board from being created twice when this handler
                    // runs again.
                    if (!IsLoaded)
                        CreateLevel();

                    foreach (var darkenable in Darkenables)
                    {
                        if (darkenable.CollectibleTile != null)
                        {
                            Tutorial.Instance.clusterElements.Add(darkenable.CollectibleTile);
                        }
                    }
                }
                else
                {
                    if (IsCleared(allTiles, x => x != null))
                    {
                        // On this path CreateLevel only runs from the spawner's levelReady
                        // callback, after the TilesParent is moved under this level's object.
                        tileSpawner.SpawnStaticBoard(data, levelReady: () =>
                        {
                            GameObject.GetComponentInChildren<TilesParent>().GameObject.Parent = GameObject;

                            CreateLevel();
                        });
                    }
                    else
                    {
                        BoardInitializer.InitializeStaticBoard(tileSpawner, data);

                        CreateLevel();
                    }

                    tween = State.GetCamera().GameObject.GetComponentInChildren<ArrowMovementForMapScene>().TweenTo(GameObject.GetComponentInChildren<PanCameraPoint>().transform.position);
                }
            }
            else
            {
                var panCameraSizeComp = GameObject.GetComponentInChildren<PanCameraSize>();
                State.GetCamera().Magnification = State.GetCamera().Magnification * panCameraSizeComp.GetSizeRatio();

                if (data.BoardType == BoardType.NonFalling && IsCleared(allTiles.Select(t => t.SpawningPoint), x => x != null))
                {
                    CreateLevel();
                    // 255 / 2 is integer division and gives 127, so a height difference of 254
                    // yields an orthographic size of 2.
                    tween = State.GetCamera().TweenOrthographicSize((panCameraSizeComp.transform.localPosition.y - GameObject.GetComponentInChildren<MapPopup>().transform.localPosition.y) / (255 / 2));
                }
            }
            gameSettings = State.GetGameSettings();

            if (shuffleFlowEnabled)
            {
                NearestMoveTileChecker.Instance.FindNearestTiles(this);
            }
        }

        /// <summary>
        /// Runs the fix on each tile collection condition of the level.
        /// </summary>
        private void CorrectSkillRemaining(Action<TileCollectionCondition> fix)
        {
            foreach (var condition in GameObject.GetComponentsInChildren<TileCollectionCondition>().ToList())
                fix(condition);
        }

        /// <summary>
        /// Turns on the objects of the level's environment (its lighting environments), one a frame.
        /// </summary>
        private System.Collections.IEnumerator LoadLevelEnvironment()
        {
            foreach (var environment in GameObject.GetComponentsInChildren<EnvironmentComponent>().ToList())
            {
                environment.GameObject.Enabled = true;
                yield return null;
            }
        }

        private void OnLevelRequirementsHidden()
        {
            CreateLevel();
        }

        /// <summary>
        /// A tile a character skill can use has joined: the skill-charge tool, one of the in-level
        /// tools the player unlocks, is on once it is unlocked.
        /// </summary>
        private void CheckForUnlockables()
        {
            var skillChargeBooster = Find.First<GameLogic>()?.SkillChargeBooster;
            if (skillChargeBooster != null)
                skillChargeBooster.Enabled = !Game.Boosters.SkillChargeBooster.IsBoosterLocked;
        }
        #endregion

        #region Tiles and Clusters
        public void AddTile(Tile tile, bool preserveWorldPosition = false)
        {
            if (tile == null)
                return;

            if (tilesParentObj == null)
                tilesParentObj = GameObject.GetComponentInChildren<TilesParent>().gameObject;

            tile.transform.SetParent(tilesParentObj.transform, preserveWorldPosition);

            // add tile relations if destructible in weakspot
            GameObject.GetComponentsInChildren<DestructibleItem>().ForEach(dCogweel =>
            {
                dCogweel.RelationList.Add(tile.GameObject);
            });

            if (tile.CanBeUsedForSkill)
                CheckForUnlockables();

            // A tile already listed is neither subscribed again nor announced again.
            if (AllTiles.Contains(tile))
                return;

            // A destroyed tile clears itself from the level through this handler; RemoveTile
            // unsubscribes it.
            tile.OnDestroyed += DestroyTileGameObject;

            AllTiles.Add(tile);
            tile.EnableDisableComponentsByDistance();

            EventManager.FireNeighbourTileEvent(new List<Component> { this, tile });
            OnTileAdded?.Invoke(tile);
            EventManager.Instance?.OnTileAdded?.Invoke(tile);

            OnBoardChanged();
        }

        public void RemoveTile(Tile tile)
        {
            if (tile == null) return;

            tile.OnDestroyed -= DestroyTileGameObject;

            if (AllTiles.Remove(tile))
                EventManager.Instance?.OnTileRemoved?.Invoke(tile);
            // Only the level is passed, because the removed tile no longer has neighbours on the
            // board.
            EventManager.FireNeighbourTileEvent(new List<Component> { this });

            OnBoardChanged();
        }

        public void ReplaceTile(Tile newTile, Tile tileToReplace, bool copyOrientation = true, bool replaceAttachment = true, bool preserveWorldPosition = false)
        {
            // Without a spawner nothing is replaced, not even the old tile.
            if (tileSpawner == null)
                return;

            if (tileToReplace != null)
            {
                RemoveTile(tileToReplace);
            }

            OnBoardChanged();

            // With a null newTile the old tile leaves the list but its game object is not
            // destroyed here.
            if (newTile == null)
                return;

            // Captured from the old tile before the new one takes its place.
            var spawningPoint = tileToReplace == null ? null : tileToReplace.SpawningPoint;
            bool collecting = tileToReplace != null && tileToReplace.IsBeingCollected;

            UpdateTiles();

            // update spawning point
            if (tileToReplace != null)
            {
                // The new tile inherits the old spawning point when it has none; otherwise the old
                // point is marked active again.
                if (newTile.SpawningPoint == null)
                {
                    newTile.SpawningPoint = spawningPoint;
                }
                else
                {
                    spawningPoint?.SetActiveTile(true);
                }
            }

            if (replaceAttachment)
            {
                // copy parent object
                if (newTile.GameObject != null) newTile.GameObject.RemoveComponent(newTile);

                if (tileToReplace != null && tileToReplace.GameObject != null)
                {
                    tileToReplace.GameObject.RemoveComponent(tileToReplace);
                    tileToReplace.GameObject.AddComponent(newTile);
                }
            }

            // copy local rotation
            if (copyOrientation && tileToReplace != null)
            {
                newTile.transform.LocalRotation = tileToReplace.GameObject.LocalRotation;
            }

            // A replacement for a tile that was being collected plays its destroy animation right
            // away.
            if (collecting)
                newTile.RunDestroyAnimation();

            // add new to level
            AddTile(newTile, preserveWorldPosition);

            if (tileToReplace != null)
            {
                newTile.ReplaceAttachments(tileToReplace);
            }

            // -1 means no explicit order; renderers get a SortingOrder only when the chosen order
            // reaches DefaultSortingLayerOrder.
            int orderInLayer = -1;

            // Tiles under the skill blocker areas or carrying a DestructibleItem keep their
            // sorting layer.
            bool ignoreSortingLayer = tileToReplace != null && (skillBlockerAreas != null && tileToReplace.GameObject.Parents.Contains(skillBlockerAreas) || tileToReplace.GetComponent<DestructibleItem>() != null);

            // An order above DefaultSortingMetaSkillOrder takes precedence over any tag-based
            // layer.
            if (metaSkillBasedOrder.SortingOrder > DefaultSortingMetaSkillOrder)
            {
                orderInLayer = metaSkillBasedOrder.SortingOrder;
            }
            else if (!ignoreSortingLayer)
            {
                orderInLayer = 0;
                string sortingLayer = "Tiles";
                var sortingLayerTag = tileToReplace?.GetComponent<SortingLayerTag>();
                if (HasSortingLayerTile(newTile, out var _, out var layerTagTiles) && layerTagTiles != null)
                {
                    sortingLayer = layerTagTiles.GetActiveTag(sortingLayerTag);
                    orderInLayer = layerTagTiles.GetOffset(sortingLayerTag) + DefaultSortingLayerOrder;
                }

                var spriteRenderers = newTile.GameObject.GetComponentsInChildren<SpriteRenderer>();
                foreach (var spriteRenderer in spriteRenderers)
                {
                    spriteRenderer.SortingLayerName = sortingLayer;
                }
            }

            if (orderInLayer >= DefaultSortingLayerOrder)
            {
                var spriteRenderers = newTile.GameObject.GetComponentsInChildren<SpriteRenderer>();
                foreach (var spriteRenderer in spriteRenderers)
                {
                    spriteRenderer.SortingOrder = orderInLayer;
                }
            }

            // An old tile without its own SortingLayerTag loses its SortingLayerTagTiles
            // component.
            if (tileToReplace != null && tileToReplace.GetComponent<SortingLayerTag>() == null)
            {
                var sortingLayerTagTile = tileToReplace.GetComponent<SortingLayerTagTiles>();

                if (sortingLayerTagTile != null)
                    sortingLayerTagTile.GameObject.RemoveComponent(sortingLayerTagTile);
            }

            if (levelBoundingBox == null)
            {
                ResetLevelBoundingBox();
            }
            // The old tile is destroyed last, because the attachment and sorting steps above still
            // read from it.
            DestroyTileGameObject(tileToReplace);
        }

        public void CollectTile(Tile tile, Time collectionDelay, ClusterProviderType providerType)
        {
            var cluster = GetCluster(tile);

            // A tile outside any cluster, or in a cluster already collected, is ignored.
            if (cluster == null || cluster.Collected)
                return;

            var firstTile = cluster.TilesInCluster.FirstOrDefault();
            firstTile?.LogEventIfValidSource($"Collecting cluster of type {cluster.ProviderType}. Size {cluster.Count}, Connector {tile.Connector}");

            if (cluster.ClusterProviders.Count > 0)
            {
                // Every provider is reset first, so only the provider of the given tile ends up
                // marked collected with this delay and type.
                cluster.ClusterProviders.DefaultIfEmpty(cluster.RootClusterProvider)
                  .ToList()
                  .ForEach(p =>
                  {
                      p.IsCollected = false;
                      p.Delay = null;
                  });
            }

            if (cluster.IsClusterProvider(tile))
            {
                tile.BindProvider(cluster.RootClusterProvider);
            }

            var clusterProvider = tile.TileProvider;
            // A cluster with no root provider yet is collected through the collecting tile's.
            cluster.RootClusterProvider ??= clusterProvider;
            clusterProvider.IsCollected = true;
            clusterProvider.Delay = collectionDelay;
            clusterProvider.ProviderType = providerType;

            var delayedActivationPowerups = clusterProvider.Cluster.SortedTiles.Select(t => t.GetComponent<Powerup>()).OfType<DelayedActivationPowerup>().ToList();
            // Union removes duplicates, so a tile shared by two powerups' activation clusters is
            // discarded once.
            var powerupsEmptyTiles = delayedActivationPowerups.Aggregate(new List<Tile>(), (current, powerup) => current.Union(powerup.ActivationCluster.TilesInCluster.Except(clusterProvider.Cluster.SortedTiles)).ToList());

            if (delayedActivationPowerups.Count > 0)
            {
                // tilesToSkip holds every activation-cluster tile, including the ones discarded
                // below.
                var tilesToSkip = new List<Tile>();

                foreach (var powerup in delayedActivationPowerups.Cast<DelayedActivationPowerup>())
                {
                    // The handler is added on every collection of a cluster that holds the
                    // powerup.
                    powerup.OnDelayedActivation += OnPowerupTileDelayedActivation;
                    tilesToSkip.AddRange(powerup.ActivationCluster.TilesInCluster);
                }

                foreach (var powerupsEmptyTile in powerupsEmptyTiles)
                    DiscardTile(powerupsEmptyTile, powerupsEmptyTile.GetComponent<TileLifeCycleHandler>(), powerupsEmptyTile.SpawningPoint, tilesToSkip);
            }

            // Used for cluster collection step (2) in bot
            clustersToCollect[cluster] = clusterProvider.Cluster.SortedTiles.ToList();
            CollectCluster(cluster);
        }

        public void CollectTile(Tile tile, Vector3 fakeTilePosition)
        {
            CollectTile(tile, Time.ZERO, ClusterProviderType.Tap);

            // Only the root provider gets a powerup built from a tile initialized at
            // fakeTilePosition.
            if (!tile.IsRootProvider)
            {
                return;
            }

            var futureTile = BoardInitializer.TryInitializeTile(fakeTilePosition);
            if (futureTile == null) return;
            tile.InitializePowerup(futureTile, true);
        }

        public void CollectCluster(Cluster cluster, bool triggerTimedPowerupCollection = false)
        {
            var firstTile = cluster.TilesInCluster.FirstOrDefault();
            if (firstTile == null)
                return;

            firstTile.LogEventIfValidSource($"Started collecting cluster of size {cluster.Count}");

            var firstCollectable = firstTile.GetComponent<Collectable>();
            var analyticsManager = State.GetAnalyticsManager();

            if ((firstCollectable != null) && (analyticsManager != null))
            {
                Analytics.ExtraInformation[Analytics.kCollectable] = $"{firstCollectable.Type}";
            }

            // The analytics entry is written even when there is no root provider to play the
            // collection.
            if (cluster.RootClusterProvider == null)
                return;

            AudioController.Instance.Play(cluster.RootClusterProvider.CustomCollectSoundString);

            TileParticleEffect.LastEffect = cluster.RootClusterProvider;
            TileParticleEffect.LastCluster = cluster;

            if (triggerTimedPowerupCollection && Tutorial.ExpectsCollectingTimedPowerup(cluster))
            {
                if (cluster.TilesInCluster.Any(t => t.GetComponent<Powerup>() is TimedPowerup))
                    Tutorial.TriggerSignal(TutorialGlobals.Signals.TimedPowerupCollected);
            }

            InputBlockScope inputBlock = new InputBlockScope(inputHandler);

            // Dictionary.Add throws if this cluster already holds an input block.
            collectInputBlocks.Add(cluster, inputBlock);

            // Each tile is collected after its delay; the cluster is collected with its last one.
            // The waits run on the level, so a tile destroyed meanwhile doesn't hold its cluster.
            var tilesLeft = cluster.Count;
            foreach (var element in cluster.OfType<ClusterElement>().ToList())
                new Operation(() => { }).AppendWait(element.CollectionDelay).Append(() => CollectElement(element, cluster, --tilesLeft == 0)).Execute(this);
        }

        public void SilentDiscardTile(Tile tile)
        {
            SilentDiscardTile(tile, null);
        }

        public void SilentDiscardTile(Tile tile, Time? delay)
        {
            if (delay == null)
            {
                DiscardTile(tile, tile.GetComponent<TileLifeCycleHandler>(), tile.SpawningPoint);
            }
            else
            {
                // The delay is converted to float for the tween; the tile is discarded after its
                // destroy animation.
                tile.DOTweenDelayedCall(
                    (float)delay,
                    () => tile.RunDestroyAnimation(() => DiscardTile(tile, tile.GetComponent<TileLifeCycleHandler>(), tile.SpawningPoint)));
            }
        }

        private void OnPowerupTileDelayedActivation(Tile activatedPowerupTile, Cluster cluster)
        {
            //Removes the tile from the level if it has no longer claims
            if (activatedPowerupTile.Clusters.Except(new[] { cluster }).Any())
                return;

            RemoveTile(activatedPowerupTile);
            var tileLifeCycleHandler = activatedPowerupTile.GetComponent<TileLifeCycleHandler>();
            tileLifeCycleHandler.MarkTileAsRemoved(activatedPowerupTile);
            tileLifeCycleHandler.RemoveFromHierarchy(activatedPowerupTile);
        }

        private void OnTileCollected(Tile collectedTile, Cluster clusterCollected, bool replaced = false)
        {
            // If cluster is root provider, we need to pass source cluster AFTER collecting it to show visual feedback (converting windows to meta gems).
            if (clusterCollected.RootClusterProvider == null)
                return;

            // Null when the collected cluster is the root provider's own cluster; another cluster
            // is passed as the source.
            Cluster sourceCluster = clusterCollected.RootClusterProvider.Cluster == clusterCollected ? null : clusterCollected;

            var tile = collectedTile ?? clusterCollected.RootClusterProvider.Tile;

            // += builds a new delegate, so the extra check does not stay attached to
            // tile.OnCollected; with a single-element cluster tile.OnCollected must not be null.
            var onCollected = tile.OnCollected;

            if (clusterCollected.Count > 1)
                onCollected += (t, c) => CheckIfClusterCollected(clusterCollected);

            onCollected(tile, sourceCluster);

            // The hub and the tile's collection counter tell the goals that the collection's
            // animation starts, and again when it is complete.
            EventManager.Instance.OnTileCollectionAnimationStarted?.Invoke(tile.Tag);
            tile.GetComponent<CollectionCounter>()?.RaiseTileConditionStarted(tile.Tag);

            // Without a collected tile no animation runs, so the condition update fires directly;
            // a collected tile's fires at its animation's end, and the tile leaves the board as a
            // discarded one does.
            if (collectedTile != null)
                collectedTile.RunDestroyAnimation(() => { OnTileCollectionAnimationComplete(tile); DiscardTile(collectedTile, collectedTile.GetComponent<TileLifeCycleHandler>(), collectedTile.SpawningPoint); });
            else
                OnTileCollectionAnimationComplete(tile);
        }

        /// <summary>
        /// True when none of the items is still there (the predicate tells which are).
        /// </summary>
        private static bool IsCleared<T>(IEnumerable<T> items, Func<T, bool> isThere)
        {
            return !items.Any(isThere);
        }

        private void OnTileCollectionAnimationComplete(Tile tile)
        {
            EventManager.Instance.OnTileCollectionAnimationComplete?.Invoke(tile.Tag);
            tile.GetComponent<CollectionCounter>()?.RaiseTileConditionFulfilled(tile.Tag);
        }

        private void OnTileReplaced(Tile collectedTile, Cluster clusterCollected, string replaceTo, bool tap, Action<Tile> OnTileReplaced)
        {

            var newTile = BoardInitializer.TryInitializeTile(collectedTile.GameObject.WorldPosition);

            if (newTile == null) return;
            if (tap) newTile.tileReplaceMatchCount = clusterCollected.Count;

            var clip = VfxKeyList.VFX_Skill_CaptainShuffle_Cast;

            if (clip != null && enableShuffleVFX)
            {
                State.SpawnEffect(clip, collectedTile.GameObject.WorldPosition);
            }

            ReplaceTile(newTile, collectedTile);

            newTile.plusOneParticles.SetParent(null);

            // This calls the Action parameter, which shadows the method's own name.
            OnTileReplaced(collectedTile);
            UpdateTiles();
            foreach (var connectedCluster in State.GetConnectivityHandler(this).GetConnectedClusters(newTile, replaceTo))
            {
                // Only connected clusters still pending are collected here, so each is handled
                // once.
                var removed = clustersToCollect.Remove(connectedCluster);

                if (!removed)
                    continue;

                OnTileCollected(connectedCluster.RootClusterProvider.Tile, connectedCluster);
            }

            if (tutorialAffectsTileReplacement)
            {
                EventManager.FireBoardScenesChangedEvent();
            }
            else
            {
                // The replacement powerup type is passed as a char.
                EventManager.FireBoardScenesChangedEvent(new List<char> { (char)Powerup.PowerupType.TileReplacement });
            }

            // The callback fires once and is then cleared.
            newTile.OnTileReplaced?.Invoke();
            newTile.OnTileReplaced = null;
        }

        private void OnPowerupReplaced(Powerup powerup, Tile tile, ClusterProviderType providerType)
        {
            var onPowerupReplaced = powerup.GetComponent<OnPowerupReplaced>();

            if (onPowerupReplaced == null || !onPowerupReplaced.Replaceable) return;

            var clip = VfxKeyList.VFX_Skill_DwarfShuffle_Cast;
            if (clip != null && enableShuffleVFX)
            {
                State.SpawnEffect(clip, tile.GameObject.WorldPosition);
            }

            // The collection is deferred by MathConstants.EPSILON, so it runs after the
            // replacement below.
            tile.DOTweenDelayedCall(Mathf.epsilon, () => CollectTile(tile, Time.ZERO, providerType));

            var newTile = BoardInitializer.TryInitializeTile(tile.GameObject.WorldPosition);
            if (newTile == null) return;

            // A tile outside any cluster records a match count of 0.
            newTile.tileReplaceMatchCount = GetCluster(tile)?.Count ?? 0;

            ReplaceTile(newTile, tile);

            newTile.plusOneParticles.SetParent(null);
            newTile.RunSkillPowerupAnimation();

            EventManager.FireBoardScenesChangedEvent();
            newTile.OnTileReplaced?.Invoke();
            newTile.OnTileReplaced = null;

            if (enableGemSelectPowerupFX)
                State.SpawnEffect(VfxKeyList.PARTICLES_UI_CaptainSelect_Icon_FS, newTile.transform.position);

            UpdateTiles();
        }

        private void OnTileDiscarded(Tile discardedTile, Cluster clusterCollected)
        {
            var connectedCluster = GetCluster(discardedTile);
            // Collects the discarded tile's own cluster if it has not been collected yet.
            if (connectedCluster != null && !connectedCluster.Collected)
                CollectCluster(connectedCluster, false);

            if (clusterCollected.Count > 1)
                CheckIfClusterCollected(clusterCollected);

            DiscardTile(discardedTile);
        }

        /// <summary>
        /// The board's tiles changed. The level's bounding box is only rebuilt where a replaced tile
        /// needs it (ReplaceTile, DestroyTileGameObject), so nothing is done here.
        /// </summary>
        private void OnBoardChanged()
        {
        }

        /// <summary>
        /// Drops the tiles whose objects are gone, and tells whether any tile's body still moves.
        /// </summary>
        private void UpdateTiles()
        {
            AllTiles.RemoveAll(t => t == null || t.GameObject == null);
            AreTilesMoving = AllTiles.Any(t => t.RigidBody != null && t.RigidBody.IsAwake);
        }

        /// <summary>
        /// The box around the spawning points of the level's tiles; null when no tile has one.
        /// </summary>
        private void ResetLevelBoundingBox()
        {
            levelBoundingBox = null;
            foreach (var tile in AllTiles.Where(t => t.SpawningPoint != null))
            {
                var position = tile.SpawningPoint.transform.position;
                var point = new AxisBox2(new Vector2(position.X, position.Y), new Vector2(position.X, position.Y));
                levelBoundingBox = levelBoundingBox == null ? point : AxisBox2.Merge(levelBoundingBox.Value, point);
            }
        }

        /// <summary>
        /// Takes a tile off the board: it leaves the level, its handler marks it removed and its
        /// spawning point is freed; its object is destroyed unless it is one of tilesToSkip.
        /// </summary>
        private void DiscardTile(Tile tile, TileLifeCycleHandler lifeCycleHandler = null, SpawningPoint spawningPoint = null, List<Tile> tilesToSkip = null)
        {
            if (tile == null)
                return;

            RemoveTile(tile);
            lifeCycleHandler?.MarkTileAsRemoved(tile);

            if (spawningPoint != null && tile.SpawningPoint == spawningPoint)
                tile.SpawningPoint = null;

            if (tilesToSkip == null || !tilesToSkip.Contains(tile))
                DestroyTileGameObject(tile);
        }

        /// <summary>
        /// The clusters the tile joins when it is of the given tag: its own cluster, if it has one.
        /// </summary>
        public IEnumerable<Cluster> GetConnectedClusters(Tile tile, string tag)
        {
            var cluster = tile.Tag == tag ? GetCluster(tile) : null;
            return cluster == null ? Enumerable.Empty<Cluster>() : new[] { cluster };
        }

        private static bool HasSortingLayerTile(Tile tile, out SortingLayerTag layerTag, out SortingLayerTagTiles layerTagTiles)
        {
            layerTag = tile.GetComponent<SortingLayerTag>();
            layerTagTiles = tile.GetComponent<SortingLayerTagTiles>();
            return layerTag != null || layerTagTiles != null;
        }

        private void CheckIfClusterCollected(Cluster clusterCollected)
        {
            if (clusterCollected.Collected)
            {
                clustersToCollect.Remove(clusterCollected);
                if (collectInputBlocks.Remove(clusterCollected, out var inputBlock)) inputBlock.Dispose();
                OnClusterCollected?.Invoke(clusterCollected);
                EventManager.Instance?.OnClusterCollected?.Invoke(clusterCollected);
            }

            // The board change fires only when no cluster is left to collect.
            if (!clustersToCollect.Any())
            {
                OnBoardChanged();
                MoveFinishedCallback?.Invoke();
            }
        }

        private void DestroyTileGameObject(Tile tile)
        {
            if (tile == null)
            {
                return;
            }

            if (tile.SpawningPoint != null && levelBoundingBox != null)
            {
                // Z is set to 0 for the check; the box is recomputed when a removed tile's
                // spawning point lies inside it.
                if (levelBoundingBox.Value.Contains3(tile.SpawningPoint.transform.position.WithZ(0))) ResetLevelBoundingBox();
            }
            tile.GameObject.Destroy();
            tile.GameObject.Parent = null;
            // Also unsubscribes OnDestroyed, so the tile does not call back into this method.
            RemoveTile(tile);
            tile.ClearClusters();
        }

        public void DisableBoard()
        {
            // Colliders are only disabled; this class does not enable them again.
            GameObject.GetComponentsInChildren<TileCollider>().ForEach(col => col.enabled = false);
        }

        public void FreezeBoard()
        {
            // A second call does nothing, so the saved lists are not rebuilt.
            if (Frozen) return;
            Frozen = true;

            frozenBodies.Clear();
            frozenCatenaries.Clear();

            GameObject.GetComponentsInChildren<RigidBody2D>(false).ForEach(rigidBody2D =>
            {
                rigidBody2D.GameObject.Children.Count(child =>
                {
                    var childRigidbody = child.GetComponent<RigidBody2D>();

                    if (childRigidbody != null)
                    {
                        // A body is listed once for each child with a RigidBody2D, so it can
                        // appear more than once.
                        frozenBodies.Add(rigidBody2D);
                        rigidBody2D.SavedLocalPosition = rigidBody2D.transform.localPosition;
                        rigidBody2D.SavedLocalRotation = rigidBody2D.transform.localRotation;
                        rigidBody2D.SavedLocalScale = rigidBody2D.transform.localScale;
                        return true;
                    }

                    return false;
                });

                // Every body is put to sleep, even one that is not listed.
                rigidBody2D.IsAwake = false;
            });

            // Catenaries are recorded for the transform reset but are not put to sleep.
            GameObject.GetComponentsInChildren<Catenary2D>().ForEach(catenary2D =>
            {
                catenary2D.GameObject.Children.Count(child =>
                {
                    var childRigidbody = child.GetComponent<RigidBody2D>();
                    var childCatenary = child.GetComponent<Catenary2D>();

                    if (childRigidbody != null || childCatenary != null)
                    {
                        frozenCatenaries.Add(catenary2D);
                        catenary2D.SavedLocalPosition = catenary2D.transform.localPosition;
                        catenary2D.SavedLocalRotation = catenary2D.transform.localRotation;
                        catenary2D.SavedLocalScale = catenary2D.transform.localScale;
                        return true;
                    }

                    return false;
                });
            });
        }

        public void UnfreezeBoard()
        {
            if (!Frozen) return;
            Frozen = false;

            // Bodies are not woken here; only the per-update transform reset stops.
            frozenBodies.Clear();
            frozenCatenaries.Clear();
        }
        #endregion

        /// <summary>
        /// The type of the level being played, as the level manager holds it.
        /// </summary>
        public Game.Levels.LevelType LevelType => Find.First<Game.Levels.LevelManager>().CurrentLevel.Type;

        /// <summary>
        /// Closes the level: its board takes no more taps.
        /// </summary>
        public void CloseAll() => DisableBoard();

        #region Get set

        /// <summary>
        /// Lifts the block the level holds on its input while it loads; a second call does nothing.
        /// </summary>
        public void AllowInput()
        {
            loadingInputBlock?.Dispose();
            loadingInputBlock = null;
        }

        /// <summary>
        /// How many tiles have been collected on this board.
        /// </summary>
        public int TilesCollectedCount { get; private set; }

        /// <summary>
        /// Counts one more collected tile (each tile counts itself once, when it is collected).
        /// </summary>
        public void IncrementTilesCollectedCount()
        {
            TilesCollectedCount++;
        }

        /// <summary>
        /// Runs once after CreateLevel finishes, so it must be set before the level is created.
        /// </summary>
        public DeferredAction OnLevelLoaded
        {
            set => onLevelLoaded = value;
        }
        #endregion

        #region Fast Access

        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int> {
        };

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                default:
                    FastAccess.SetFastValue<Level>(__FastAccessMap, this, token, level, value);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// The tiles' opacity, which the board fader fades.
        /// </summary>
        public float TileOpacity { get; set; } = 1f;

        /// <summary>
        /// The wave whose tiles the board fader keeps darkened, if one runs.
        /// </summary>
        public BoardEffects.BoardWaveEffector BoardWaveEffector { get; set; }

        /// <summary>
        /// The cells of the board's bottom row.
        /// </summary>
        public List<Cell> BottomRow { get; } = new List<Cell>();

        /// <summary>
        /// The nodes that break when the level's goal is met.
        /// </summary>
        public List<Node> NodesThatBreak { get; } = new List<Node>();

        /// <summary>
        /// The board effect containers among the level's objects.
        /// </summary>
        public IEnumerable<BoardEffects.BoardEffectContainer> BoardEffectContainers => GameObject.GetComponentsInChildren<BoardEffects.BoardEffectContainer>();

        /// <summary>
        /// The level's pair slots; an empty one is null.
        /// </summary>
        public List<BoardEffects.BoardEffectContainer> PairSlots { get; } = new List<BoardEffects.BoardEffectContainer>();

        /// <summary>
        /// Set while the level's end sequence runs: the clusterizer then builds the level end's bomb cluster.
        /// </summary>
        public bool LevelEnd { get; set; }

        /// <summary>
        /// The level's stages, found among its children on start.
        /// </summary>
        public StagedLevel StageManager => stagedLevel;

        /// <summary>
        /// The board's size in world units, across and up.
        /// </summary>
        public static float Size { get; set; }

        /// <summary>
        /// Draws the level's board effects, such as a skill's highlight on tiles.
        /// </summary>
        public LevelRenderer LevelRenderer { get; } = new LevelRenderer();

        /// <summary>
        /// Where the tile is in the world.
        /// </summary>
        public Vector3 getWorldPosition(Tile tile) => tile.GameObject.WorldPosition;

        /// <summary>
        /// The board's size in cells: its spawning columns and rows.
        /// </summary>
        public void GetLevelSize(out int width, out int height)
        {
            width = Width;
            height = Height;
        }

        /// <summary>
        /// A tile joins clusters while it can be tapped.
        /// </summary>
        public bool IsTileClusterable(Tile tile) => tile.IsTappable;

        /// <summary>
        /// Raised for a tile whose body has come to rest after moving.
        /// </summary>
        public Action<Tile> onTileReachedSpeedZero;

        /// <summary>
        /// Raised when the level ends in a win (<see cref="onLevelFailed"/> when it ends in a loss).
        /// </summary>
        public Action onLevelCompleted;
        public Action onLevelFailed;

        /// <summary>
        /// Raised for a tile the player touches.
        /// </summary>
        public Action<Tile> onTileTouched;

        /// <summary>
        /// The tiles whose bodies were moving at the last update.
        /// </summary>
        private readonly HashSet<Tile> movingTiles = new HashSet<Tile>();

        /// <summary>
        /// True while the level is played: started and not yet ended.
        /// </summary>
        public bool IsSimulating => Find.First<GameLogic>() is GameLogic logic && logic.IsLevelStarted && !logic.IsLevelEnded;

        /// <summary>
        /// True once the level has ended.
        /// </summary>
        public bool IsSimulationOver => Find.First<GameLogic>()?.IsLevelEnded ?? false;

        /// <summary>
        /// A press on a tile: the tile is touched, its cluster is collected as a tap, and the
        /// press is the player's move (Moved, then the game logic counts it); refused while the
        /// level's input is blocked (a block opened with no handler blocks all input).
        /// </summary>
        public void OnPressTile(Tile tile)
        {
            if (IsInputBlocked) return;
            onTileTouched?.Invoke(tile);
            CollectTile(tile, Time.ZERO, ClusterProviderType.Tap);
            EventManager.Instance.OnMoved?.Invoke(tile);
            Find.First<GameLogic>().Move(tile);
        }

        /// <summary>
        /// Raises onTileReachedSpeedZero for each tile that moved at the last update and now rests.
        /// </summary>
        private void RaiseTilesReachedSpeedZero()
        {
            foreach (var tile in AllTiles.Where(t => t.RigidBody != null).ToList())
            {
                if (tile.RigidBody.IsAwake) movingTiles.Add(tile);
                else if (movingTiles.Remove(tile)) onTileReachedSpeedZero?.Invoke(tile);
            }
        }

        /// <summary>
        /// Ends a tile's collection through the handler its ending action names; the last tile
        /// marks the cluster collected, and the cluster's end is checked once if no handler did.
        /// </summary>
        private void CollectElement(ClusterElement element, Cluster cluster, bool last)
        {
            var tile = element.Tile;
            cluster.Collected |= last;
            // A tile destroyed before its delay has nothing left to collect.
            if (tile.GameObject == null || tile.GameObject.Destroyed) { }
            else if (element.ActionOnEnd == EndingAction.Replace)
                OnTileReplaced(tile, cluster, element.ReplaceTo, cluster.RootClusterProvider.ProviderType == ClusterProviderType.Tap, cluster.OnElementReplaced);
            else if (element.ActionOnEnd == EndingAction.Discard)
                OnTileDiscarded(tile, cluster);
            else
                OnTileCollected(tile, cluster);

            if (last && collectInputBlocks.ContainsKey(cluster))
                CheckIfClusterCollected(cluster);
        }

        /// <summary>
        /// True while the level's input is blocked (a block opened with no handler blocks all input).
        /// </summary>
        public bool IsInputBlocked => inputHandler?.IsBlocked ?? InputHandler.BlocksOnAll > 0;
    }
}
