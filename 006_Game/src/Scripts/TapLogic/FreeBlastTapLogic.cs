using Game.BoardEffects;
using Game.Boosters;
using Game.Components;
using Game.Labels;
using Game.Scripts.Events;
using Game.Scripts.Powerups;
using Game.Scripts.Stages;
using Game.Utils;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using static Ixtarex.Engine.InputManager;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Scripts.TapLogic
{
    /// <summary>
    /// The core tap logic the game uses.
    /// </summary>
    public class FreeBlastTapLogic : Component, ICustomPausable, IFastAccess
    {
        /// <summary>
        /// Cancel tap distance(sqrMagnitude).
        /// </summary>
        public float PointerCancelDistance
        {
            // Compared as a squared distance, so a cancel radius of 10 units is stored as 100.
            set;

            get;
        }

        /// <summary>
        /// Check if it's time for player to get an hint.
        /// </summary>
        public bool IsTimeToHelp { get; }

        /// <summary>
        /// Gets or sets the refresh selection time.
        /// </summary>
        /// <value>
        /// The refresh selection time.
        /// </value>
        public float RefreshSelectionTime { private set; get; }

        /// <summary>
        /// Is the <see cref="FreeBlastTapLogic"/> currently merging tiles?.
        /// </summary>
        public bool IsMerging { get; }

        /// <summary>
        /// Gets the current related selection <see cref="Cluster"/>.
        /// </summary>
        public Cluster CurrentSelectionCluster { private set; get; }

        /// <summary>
        /// Sets specific <see cref="Tile"/> instances that can be tapped.
        /// </summary>
        public HashSet<Tile> LimitTapToTiles { get; set; }

        private EventManager eventManager
        {
            get;
            set;
        }

        #region Component related methods
        /// <inheritdoc />
        /// <summary>
        /// Write here code that will happen when <see cref="M:Ixtarex.Engine.Component.OnStart" /> gets called.
        /// </summary>
        public override void OnStart()
        {
            // All of these are looked up once here. The update and refresh paths use stagedLevel,
            // level, inputHook and boardEffectManager without null checks.
            level = Find.First<Level>();
            stagedLevel = Find.First<StagedLevel>();
            clusterizer = Find.First<Clusterizer>();
            inputHook = InputManager.Instance.AddHook(eInputHookPriority.TOP);
            powerupCombinator = Find.First<PowerupCombinator>();
            boardEffectManager = Find.First<BoardEffectManager>();
            gameLogic = Find.First<GameLogic>();
            gameSettings = Find.First<GameSettings>();
            inputHandler = Find.First<InputHandler>();
            eventManager = Find.First<EventManager>();

            RefreshSelectionTime = gameSettings.MinimumTimeForSelectionRefresh;

            // Removed in both OnStop and OnDestroy. Removing a handler twice is harmless.
            eventManager.OnStageTransitionStarted += OnStageTransition;
            eventManager.OnClusterCollected += OnClusterCollected;

            // While we're listening for pointer down events, disable this.
            inputHook.Enabled = false;
            // This assignment replaces any other move-finished callback on the level.
            level.MoveFinishedCallback = RefreshSelection;
        }

        protected override void OnDestroy()
        {
            // Null checks cover the case where OnStart never ran.
            if (eventManager != null)
            {
                eventManager.OnStageTransitionStarted -= OnStageTransition;
                eventManager.OnClusterCollected -= OnClusterCollected;
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Used to post process some informations from the <see cref="T:Ixtarex.Engine.Component" />s
        /// after the <see cref="M:Ixtarex.Engine.Component.OnStart" /> phase.
        /// </summary>
        public override void OnPostStart()
        {
        }

        /// <inheritdoc />
        /// <summary>
        /// Called when the parent <see cref="T:Ixtarex.Engine.GameObject" /> gets deleted.
        /// </summary>
        public override void OnStop()
        {
            if (eventManager != null)
            {
                eventManager.OnStageTransitionStarted -= OnStageTransition;
                eventManager.OnClusterCollected -= OnClusterCollected;
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Called every <see cref="P:Ixtarex.Engine.EngineCore.TimeScale" />.
        /// </summary>
        public override void OnUpdate()
        {
            // Runs before the state checks, so taps on destroyed tiles are purged even in menus or
            // while paused.
            RemoveDestroyedTimedTaps();

            // In these states every pending tap is dropped each frame, so none fires after the
            // state is left.
            if (stagedLevel.GameState == GameState.LevelFinished ||
                stagedLevel.GameState == GameState.LevelFailed ||
                stagedLevel.GameState == GameState.InGameMenu ||
                stagedLevel.GameState == GameState.GamePlayReview ||
                stagedLevel.GameState == GameState.Paused)
            {
                ClearQueuedTaps();
                return;
            }

            // The local pause keeps queued taps and freezes the refresh timer, unlike the Paused
            // game state above.
            if (paused)
            {
                return;
            }

            // Counts down in every unpaused state, not only during gameplay.
            selectionRefreshTimer -= Time.DeltaTime;

            if (stagedLevel.GameState != GameState.GamePlay)
            {
                return;
            }

            // Waits for board effects, since they may destroy the tiles the taps point to.
            if (!boardEffectManager.AreBoardEffectsComplete)
            {
                return;
            }

            // At most one deferred and one timed tap fire per frame.
            TriggerClosestDeferredTap();

            TriggerClosestTimedTap();
        }
        #endregion

        private void TriggerClosestDeferredTap()
        {
            if (deferredTaps.Count == 0)
            {
                return;
            }

            // Deferred taps fire in first-in, first-out order, one per frame.
            var peekedTap = deferredTaps.Peek();

            // Make sure tile is not null, because a board effect could have destroyed it.
            if (peekedTap.Tile == null)
            {
                deferredTaps.Dequeue();
                return;
            }

            TriggerDeferredTap(peekedTap);
            deferredTaps.Dequeue();
        }

        private void TriggerDeferredTap(DeferredTapData tapData)
        {
            var tile = tapData.Tile;

            // The linker booster is entered only when none of the obstacle's children has a
            // PrizeBox handler.
            if (tile.Element == BasicTile.Booster && tile.GetChild<LinkerBooster>() != null)
            {
                var tileElement = tile.TileElement as Obstacle;
                if (tileElement.All(child => child.GetValue<ElementHandlerBase>($"obstacleHandler.{nameof(ElementHandlerBase.ElementName)}") != nameof(PrizeBox)))
                {
                    var linkerBooster = tile.GetChild<LinkerBooster>();
                    linkerBooster.onEnter(tile);
                }
            }

            if (tapData.TriggerTimedPowerupCollection)
            {
                foreach (var selectedPowerup in SelectedPowerups.Enumerator)
                {
                    selectedPowerup.PowerupActivator.OnTileTimedCollectCallback(tile);
                }

                // Clearing the selection means each selected powerup reacts to only one deferred
                // tap.
                SelectedPowerups.Clear();
            }
        }

        private void TriggerClosestTimedTap()
        {
            if (timedTaps.Count == 0)
            {
                return;
            }

            // Only index 0 is checked each frame. Later entries wait behind it whatever their own
            // times are.
            var peekedTap = timedTaps[0];

            // Make sure tile is not null, because a board effect could have destroyed it.
            if (peekedTap.Tile == null)
            {
                timedTaps.RemoveAt(0);
                return;
            }

            // With time scale 0 the clock never advances, so the tap fires at once. Otherwise the
            // current time must be strictly past the tap time.
            if (Time.TimeScale == 0f || World.TimeManager.Now > peekedTap.TriggerAt)
            {
                TriggerTimedTap(peekedTap);
                timedTaps.RemoveAt(0);
            }
        }

        private void TriggerTimedTap(TimedTapData tapData)
        {
            // Make sure tile is not null, because a board effect could have destroyed it.
            if (tapData.Tile == null)
            {
                return;
            }

            foreach (var normalCanceler in tapData.Tile.GameObject.GetComponentsInChildren<NormalCanceler>())
            {
                // Cancelers on the tile are notified before the tap's action runs.
                normalCanceler.OnTilesCanceled(tapData.Tile.GetComponent<ConditionalTap>());
            }

            tapData.Action?.Invoke();
        }

        private void RemoveDestroyedTimedTaps()
        {
            RemoveAllTimedTaps(timedTap => timedTap.Tile == null);
        }

        private void ClearQueuedTaps()
        {
            deferredTaps.Clear();

            RemoveAllTimedTaps(_ => true);
        }

        /// <summary>
        /// Swap-back removal moves the last entry into slot i. The index is therefore not advanced
        /// after a removal, so the moved entry is still checked. List order is not preserved.
        /// </summary>
        private void RemoveAllTimedTaps(Func<TimedTapData, bool> match)
        {
            var i = 0;

            while (i < timedTaps.Count)
            {
                if (match(timedTaps[i]))
                {
                    timedTaps[i] = timedTaps[timedTaps.Count - 1];
                    timedTaps.RemoveAt(timedTaps.Count - 1);
                }
                else
                {
                    ++i;
                }
            }
        }

        public void RemoveTileFromTimedTaps(Tile tile)
        {
            RemoveAllTimedTaps(timedTap => timedTap.Tile == tile);
        }

        /// <summary>
        /// Taps the tile once the delay has passed on the world's clock.
        /// </summary>
        public void TimedTap(Tile tile, Time delay)
        {
            timedTaps.Add(new TimedTapData { Tile = tile, TriggerAt = (float)World.TimeManager.Now + delay, Action = tile.OnPointerDown });
        }

        /// <summary>
        /// The tiles of the current selection, which a special tile is being made of.
        /// </summary>
        public IEnumerable<Tile> CurrentStreak => CurrentSelectionCluster?.TilesInCluster ?? Enumerable.Empty<Tile>();

        /// <summary>
        /// Stops taps until ResumeBlast.
        /// </summary>
        public void StopBlast()
        {
            inputHook.Enabled = false;
        }

        public void ResumeBlast()
        {
            RefreshSelection();
        }

        /// <summary>
        /// Called when stage transition happened.
        /// </summary>
        /// <param name="newStage">
        /// The new <see cref="Stage"/>.
        /// </param>
        private void OnStageTransition(Stage newStage)
        {
            // A stage change resets the selection and disables input until the next
            // RefreshSelection enables it again.
            tappedTile = null;
            currentHighlight = null;
            inputHook.Enabled = false;

            ClearQueuedTaps();
        }

        /// <summary>
        /// Any collected cluster drops all pending deferred and timed taps.
        /// </summary>
        private void OnClusterCollected(Cluster cluster)
        {
            ClearQueuedTaps();
        }

        /// <summary>
        /// Drops the tapped tile, the highlight and the selected cluster.
        /// </summary>
        private void ClearSelection()
        {
            tappedTile = null;
            currentHighlight = null;
            CurrentSelectionCluster = null;
        }

        /// <summary>
        /// The tap logic of the mover and of the swapper powerups.
        /// </summary>
        public FreeBlastTapLogic mover;
        public FreeBlastTapLogic swapper;

        /// <summary>
        /// The tile the last cluster search started from.
        /// </summary>
        public Tile CurrentStateTile { get; private set; }

        /// <summary>
        /// Makes the tile the one the cluster search starts from.
        /// </summary>
        public void SetCurrentState(Tile tile)
        {
            CurrentStateTile = tile;
        }

        /// <summary>
        /// The tiles a cluster search may go on to from the tile: its neighbours.
        /// </summary>
        public List<Tile> FindTileCandidates(Tile tile, PowerupState state)
        {
            return tile.Neighbours;
        }

        /// <summary>
        /// The cluster of the tile: the tiles joined to it through neighbours of its type and tag.
        /// </summary>
        public Cluster CheckTile(Tile tile, PowerupState state)
        {
            var cluster = new Cluster(Time.Zero, ClusterProviderType.OnTapCluster, tile);
            var open = new Queue<Tile>();
            var seen = new HashSet<Tile> { tile };
            open.Enqueue(tile);

            while (open.Count > 0)
            {
                var current = open.Dequeue();
                cluster.AddElement(new ClusterElement { Tile = current });

                foreach (var neighbour in FindTileCandidates(current, state))
                {
                    if (neighbour.type == tile.type && neighbour.Tag == tile.Tag && seen.Add(neighbour))
                    {
                        open.Enqueue(neighbour);
                    }
                }
            }

            return cluster;
        }

        #region Event handling for InputHook
        private void RefreshSelection()
        {
            RefreshSelection(level.AreTilesMoving);
        }

        private void RefreshSelection(bool areTilesMoving)
        {
            var areaTilesMoving = areTilesMoving;

            if (stagedLevel.GameState == GameState.PreGame ||
                stagedLevel.GameState == GameState.LevelFailed ||
                stagedLevel.GameState == GameState.LevelFinished)
            {
                // Don't refresh selection if the game ended: the wait treats the tiles as moving.
                areaTilesMoving = true;
            }

            // Runs after 0.6 seconds. The moving flag is captured now, so movement that starts or
            // stops during the wait is not seen.
            new Operation(() => { }).AppendWait(Time.FromSeconds(0.6)).Append(() =>
                        {
                            if (areaTilesMoving)
                            {
                                ClearSelection();
                                return;
                            }

                            if (IsMerging)
                            {
                                return;
                            }

                            if (LimitTapToTiles != null)
                            {
                                // With a tap limit, input is enabled only while the last tapped
                                // tile is in the set. A null tapped tile leaves input disabled.
                                inputHook.Enabled = LimitTapToTiles.Contains(tappedTile);
                            }
                            else
                            {
                                inputHook.Enabled = true;
                            }
                        }).Execute(this);
        }
        #endregion

        #region Variables
#pragma warning disable IDE1006 // Naming Styles Must Begin with Upper Case Letter
        private HashSet<Tile> currentHighlight;
        private Level level;
        private StagedLevel stagedLevel;

        private float selectionRefreshTimer;
        private Clusterizer clusterizer;
        private PowerupCombinator powerupCombinator;
        private InputHook inputHook;
        private GameSettings gameSettings;
        private GameLogic gameLogic;
        private BoardEffectManager boardEffectManager;
        private InputHandler inputHandler;

        private bool paused;
        private Tile tappedTile;

        /// <summary>
        /// Deferred taps are queued in order. Timed taps are kept in a list so entries can be
        /// removed from the middle.
        /// </summary>
        private readonly Queue<DeferredTapData> deferredTaps = new Queue<DeferredTapData>();
        private readonly List<TimedTapData> timedTaps = new List<TimedTapData>();
#pragma warning restore IDE1006 // Naming Styles Must Begin with Upper Case Letter
        #endregion

        /// <summary>
        /// Raised with a cluster that an explosion collected.
        /// </summary>
        public event Action<Cluster> ClusterCollectedByExplosion;
    }
}
