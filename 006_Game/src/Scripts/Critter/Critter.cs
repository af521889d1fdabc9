/*
 * Board component for a critter that stands on a tile, jumps to other tiles and becomes dizzy
 * after landing on a tile that holds a destructible. Its sphere collider follows the walkability
 * of its current tile. That is checked in OnStart and then polled from OnUpdate while the collider
 * is off. A move is accepted through CritterUtil.CritterBrewAffectTile. OnMoved then highlights
 * the cluster tiles and hits the critter's own destructible when it stands in that cluster, and
 * MoveToTileGameObject plays the jump. The jump picks direction, clip and sound, then two
 * scheduled steps relocate the critter, update dizzy state and darkening, and move the Destroying
 * subscription to the new tile's destructible.
 */
using System;
using System.Collections.Generic;
using Game.BoardEffects;
using Game.BoardElements;
using Game.Components;
using Game.Scripts.BoardElements;
using Game.Scripts.Destructible;
using Game.Scripts.Events;
using Game.Scripts.Stages;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Awaitables;
using Ixtarex.Util;

namespace Game.Scripts.Critter
{
    [Ixtarex.Engine.Component("Scripts/Critter", false)]
    public partial class Critter : Attachment, IDarkenable, IBoardActivity, IFastAccess
    {
        #region Serialized Fields
        /// <summary>
        /// Current critter state. Dizzy selects the dizzy jump clip, the dizzy move sound and the
        /// looping dizzy animation; MoveToTileGameObject sets it after landing on a tile with a
        /// destructible.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Critter.CritterState state;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private String footprintTemplateFile;
        /// <summary>
        /// Game object of the tile the critter stands on; its Tile component drives the walkability
        /// checks, the darkening helpers and the target of CritterJump.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private GameObject currentTileGameObject;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private CritterUtil critterUtil;
        /// <summary>
        /// Amount passed to DestructibleItem.Hit when the critter is inside the highlighted cluster
        /// after a move.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int footprintHealth;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private CritterAnimator animatorComponent;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Action<Critter> onCritterGotHit;
        /// <summary>
        /// Invoked from OnLevelStarted only when assigned; null means no listener.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Action<Critter> onCrittedJumped;
        #endregion
        #region Members
        private Clusterizer clusterizer;
        private Level level;
        private EventManager eventManager;
        private GameLogic gamelogic;
        private StagedLevel stagedLevel;

        private InputBlockScope inputBlock;
        private List<Tile> clusterTiles;
        /// <summary>
        /// Gate for OnBeforeClusterCollectionSubscribe: while false, the joker cluster is never
        /// darkened.
        /// </summary>
        bool clusterContainsCritter = false;
        /// <summary>
        /// When true, OnMoveEnded takes the next move from GameLogic and jumps to its target; it is
        /// cleared only after that jump is accepted.
        /// </summary>
        private bool delayedJump = false;
        /// <summary>
        /// Set by OnMoved to whether this critter stood in the highlighted cluster tiles.
        /// </summary>
        private bool hitByCurrentCollection = false;
        private bool moved;
        /// <summary>
        /// True while the collider is disabled because the tile was not walkable; it makes OnUpdate
        /// keep re-checking the tile.
        /// </summary>
        private bool hasStage;
        /// <summary>
        /// Delay before the post-jump step, multiplied by 1000 and truncated for
        /// PlatformService.Schedule, so 0.17 becomes 170.
        /// </summary>
        private float jumpAnimationTimeMs = 0.17f;
        /// <summary>
        /// Frame counter for the walkability poll; from 0 the first check runs on the fourth polled
        /// frame and then every third frame.
        /// </summary>
        private int stageCheckFrameCount;

        /// <summary>
        /// Handle of the pre-jump animation coroutine started by StartJumpAnimationCoroutine.
        /// </summary>
        private Coroutine jumpCoroutine;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        #endregion
        #region Properties
        public enum CritterState
        {
            Idle = 0,
            JustBecameDizzy = 1,
            Dizzy = 2,
            Death = 3
        }
        
        public Critter.CritterState State
        {
            get => state;
            set => state = value;
        }
        
        public string FootprintTemplateFile
        {
            set => footprintTemplateFile = value;
        }
        
        public GameObject CurrentTileGameObject
        {
            set => currentTileGameObject = value;
        }
        
        public Tile CurrentTile
        {
            get;
        }
        
        public Game.Scripts.Destructible.DestructibleItem DestructibleItem
        {
            get;
        }
        
        public Game.Scripts.Critter.CritterUtil CritterUtil
        {
            set => critterUtil = value;
        }
        
        public int FootprintHealth
        {
            set => footprintHealth = value;
        }
        
        public Game.Scripts.Critter.CritterAnimator AnimatorComponent
        {
            set => animatorComponent = value;
        }
        public Action<Critter> OnCritterGotHit
        {
            set => onCritterGotHit = value;
        }
        
        public Action<Critter> OnCrittedJumped
        {
            set => onCrittedJumped = value;
        }
        
        private bool isExecuting = false;
        public bool IsExecuting { set => isExecuting = value; }

        bool IBoardActivity.IsExecuting => isExecuting;
        
        /// <summary>
        /// Explicit interface event; subscriptions are forwarded to the onExecutingChanged
        /// delegate.
        /// </summary>
        event EventHandler IBoardActivity.OnExecutingChanged
        {
            add
            {
                onExecutingChanged += value;
            }
            
            remove
            {
                onExecutingChanged -= value;
            }
        }
        
        private bool CanMove
        {
            get;
        }
        
        private Game.Components.InputHandler inputHandler
        {
            get;
        }
        #endregion
        #region Members
        protected EventHandler onExecutingChanged;
        #endregion
        #region Methods
        public override void OnStart()
        {
            // base
            base.OnStart();
            // Assigning an empty delegate keeps onExecutingChanged non-null for OnUpdate, but it
            // replaces any handler that was added through IBoardActivity before OnStart ran.
            onExecutingChanged = delegate (object sender, EventArgs args)
            {
            };

            // A critter on an unwalkable tile starts with its collider off and hasStage set, so
            // OnUpdate polls until the tile becomes walkable.
            if(currentTileGameObject.GetComponent<Tile>().IsPathWalkable == false)
            {
                DisableCritter();
                return;
            }
            else
                EnableCritter();
        }
        public override void OnStop()
        {
            // base
            base.OnStop();
        }
        public override void OnUpdate()
        {
            // Raised on every frame in which isExecuting is false, not only when the value
            // changes.
            if(!isExecuting)
            {
                onExecutingChanged(this, EventArgs.Empty);
            }

            if(hasStage)
            {
                // Resetting to 1 rather than 0 gives a three-frame cycle, for example 1, 2, 3 then
                // check. EnableCritter clears hasStage, which stops the polling.
                if(stageCheckFrameCount >= 3)
                {
                    stageCheckFrameCount = 1;

                    if(currentTileGameObject.GetComponent<Tile>().IsPathWalkable == false)
                    {
                        DisableCritter();
                        return;
                    }
                    else
                        EnableCritter();
                }
                else
                    stageCheckFrameCount++;
            }
        }
        protected override void OnDestroy()
        {
            // Sloppy but effective
            eventManager.Unregister<GameObject, GameObject>(Jokerable.JokerReplacedEvent, OnJokerReplaced);
            // The null check covers a staged level that was never assigned; the joker listener is
            // removed in either case.
            if (stagedLevel != null)
            {
                stagedLevel.StageTransitionStarted -= OnStageTransitionStarted;
                stagedLevel.StageTransitionCompleted -= OnStageTransitionFinished;
            }
        }
        /// <summary>
        /// Reapplies the dizzy clip for a critter that is already dizzy, then notifies the jumped
        /// callback.
        /// </summary>
        private void OnLevelStarted()
        {
            if(state == CritterState.Dizzy)
            {
                animatorComponent.SetCurrentClipName(CritterAnimator.CritterClipName.Dizzy);
            }

            if (onCrittedJumped != null)
            {
                onCrittedJumped(this);
            }
        }
        /// <summary>
        /// Re-raises a joker replacement as Critter.Dangered, with the tile that held the joker as
        /// payload.
        /// </summary>
        private void OnJokerReplaced(GameObject jokerGameObject, GameObject tileGameObject)
        {
            // Joker has been replaced - invoke danger event
            eventManager.Invoke<Ixtarex.Engine.GameObject>(Critter.Dangered, tileGameObject);
        }
        private void OnStageTransitionStarted(Stage obj)
        {
        }
        private void OnStageTransitionFinished(Stage stage)
        {
        }

        /// <summary>
        /// Turns off the sphere collider and sets hasStage, so OnUpdate polls the tile.
        /// </summary>
        private void DisableCritter()
        {
            GameObject.GetComponent<SphereCollider>().Enabled = false;
            hasStage = true;
        }
        /// <summary>
        /// Turns the collider back on and stops polling. The delayed block only runs when
        /// isCritterOnPreviousStage is true.
        /// </summary>
        public void EnableCritter(bool isCritterOnPreviousStage = false)
        {
            GameObject.GetComponent<SphereCollider>().Enabled = true;
            hasStage = false;

            // Weird bug, when we change stage and the critter lands on this tile, he will trigger input and load next level instaead of retry
            // So we need this little delay so we make sure the critter is not touching anything while loading the input scope for the next stage
            if (isCritterOnPreviousStage)
                PlatformService.Schedule(2, async () => 
                {
                    gamelogic.OnLoadInputScopeChanged(true);
                    canvasAwaitable.Invalidate();

                    await CoroutineUtils.WaitForSeconds(1f, coroutine: coroutine);
                    
                    // Either early return skips the restore step, leaving the loading flag set and
                    // canvasAwaitable invalidated.
                    if (PlatformService.ApplicationChangedState == true)
                        return;
                    if (CoroutineUtils.IsCoroutineDestroyed(coroutine: coroutine) == true)
                        return;
        
                    gamelogic.OnLoadInputScopeChanged(false);
                    canvasAwaitable.Validate();
                });
        }

        /// <summary>
        /// Records the move only when CritterBrewAffectTile accepts the tile. Unlike OnMoveEnded,
        /// this path does not start the jump animation.
        /// </summary>
        private void TryMoveToTileGameObject(Tile tile)
        {
            if (CritterUtil.CritterBrewAffectTile(tile, CurrentTile, this, critterUtil, _TileLightUp))
            {
                OnMoved(tile);
            }
        }
        /// <summary>
        /// Runs the joker darkening, highlights every tile in clusterTiles at medium strength, and
        /// checks whether one of them holds this critter. The hit and hitByCurrentCollection depend
        /// on that check, and moved is set either way.
        /// </summary>
        private void OnMoved(Tile t)
        {
            var cluster = clusterizer.Cluster;
            bool isCritterOnCurrentCluster = false;

            OnBeforeCollectionStartedJumpVersion(cluster, true);

            foreach (var tile in clusterTiles)
            {
                tile.Highlight(CombinationStrength.Medium);
                if (tile.TryFindContentOfType(out Critter critter) && critter == this)
                    isCritterOnCurrentCluster = true;
            }

            moved = true;

            if(isCritterOnCurrentCluster)
                DestructibleItem.Hit(footprintHealth, false);

            hitByCurrentCollection = isCritterOnCurrentCluster;
        }
        private void OnMoveEnded()
        {
            // The handler removes itself first, so each subscription runs at most once, even when
            // no jump follows.
            gamelogic.OnMoveEnded -= OnMoveEnded;
            if (!delayedJump) return;
            // With no next move, or when the tile is refused, delayedJump stays true but the
            // handler is already detached.
            if (gamelogic.TryGetNextMove(out var move))
            {
                Tile tile = move.To.Content.Find<Tile>();
                if (CritterUtil.CritterBrewAffectTile(tile, CurrentTile, this, critterUtil, _TileLightUp))
                {
                    OnMoved(tile);
                    MoveToTileGameObject(tile.GameObject);
                    delayedJump = false;
                }
            }
        }
        /// <summary>
        /// Both parameters are ignored; only the joker darkening runs.
        /// </summary>
        private void OnBeforeCollectionStartedJumpVersion(Cluster cluster, bool hasFollowUp)
        {
            OnBeforeClusterCollectionSubscribe();
        }
        private void OnBeforeHit(DestructibleItem item)
        {
            // OnBeforeHit is raised for any destructible, so hits on other game objects are
            // ignored.
            if (item.GameObject != GameObject) return;

            CritterJump();
        }
        public void CritterJump()
        {
            // After a delay of 16, jumps to currentTileGameObject, the tile the critter is
            // recorded on.
            PlatformService.Schedule(16, () => MoveToTileGameObject(currentTileGameObject));
        }
        private void MoveToTileGameObject(GameObject target)
        {
            // Horizontal wins only when |x| > |y|. For example, (-3, 1) gives "left", while the
            // tie (1, -1) falls to the vertical branch and gives "down".
            var direction = target.WorldPosition - (Vector3)GameObject.WorldPosition;
            var directionNormalized = Vector3.Normalize(direction);

            if (directionNormalized.x.Abs() > directionNormalized.y.Abs())
            {
                animatorComponent.Animator.SetString("Direction", directionNormalized.x < 0 ? "left" : "right");
            }
            else
            {
                animatorComponent.Animator.SetString("Direction", directionNormalized.y < 0 ? "down" : "up");
            }

            StartJumpAnimationCoroutine();

            // Unregister for tile destroying
            DestructibleItem item = null;
            // Detaches the old tile's destructible handlers before leaving, so its destruction no
            // longer reaches TileDestroying.
            if (this.CurrentTile != null)
            {
                this.CurrentTile.TryFindContentOfType(out item);
            }

            if (item != null)
            {
                item.OnBeforeHit -= TileDestroying;
                item.Destroying -= TileDestroying;
            }

            // Play critter jump animation
            string jumpClipName = state == CritterState.Dizzy ?
                CritterAnimator.CritterClipName.JumpDizzy
                : CritterAnimator.CritterClipName.Jump;

            if (state == CritterState.Dizzy)
            {
                AudioManager.Instance.PlaySFX(TBTAudioClipID.CritterDizzyMove);
            }
            else
            {
                AudioManager.Instance.PlaySFX(TBTAudioClipID.CritterMove);
            }

            animatorComponent.Animator.PlayAnimation(jumpClipName, AnimationLoopParameters.Once);

            // Schedule
            PlatformService.Schedule((int)(jumpAnimationTimeMs * 1000), () =>
            {
                if (TryFindComponent(out Media media))
                    media.gameObject.SetActive(false);

                animatorComponent.Animator.SetColor(new Ixtarex.Engine.Color(0.823f, 0.156f, 0.058f, 1f));

                // Move to new location
                PlatformService.Schedule(180, () =>
                {
                    GameObject.transform.localPosition = target.transform.localPosition;
                });

                // Landing on a tile with a destructible makes a non-dizzy critter dizzy; a dizzy
                // critter stays dizzy.
                if (target.GetComponent<Tile>().HasDestructible && state != CritterState.Dizzy)
                {
                    target.GetComponent<Tile>().TryFindContentOfType(out DestructibleItem targetItem);

                    if (targetItem != null)
                    {
                        State = CritterState.Dizzy;
                    }
                }

                // Checked after the update above, so a critter that just became dizzy goes
                // straight to the looping dizzy clip.
                if (state == CritterState.Dizzy)
                {
                    animatorComponent.Animator.PlayAnimation(CritterAnimator.CritterClipName.Dizzy, AnimationLoopParameters.Loop);
                }
                else
                {
                    animatorComponent.Animator.PlayAnimation(CritterAnimator.CritterClipName.Idle, AnimationLoopParameters.Loop);
                }

                // Turn off any highlighted tiles the critter jumped over
                if (this.CurrentTile != null)
                {
                    if (this.CurrentTile.TryFindContentOfType(out Critter critter))
                    {
                        this.CurrentTile.Darken(_CriteriaBasedDarkeningTileData.normalTileDarkeningColor, "Critter Collection Stopped");
                    }
                }

                // Darkens every cluster tile except those holding a critter, ending the highlight
                // set by OnMoved.
                var collectionTiles = clusterizer.Cluster.Indices.ToTiles();
                foreach (var tile in collectionTiles)
                {
                    if (tile.TryFindContentOfType(out Critter critter))
                        continue;

                    tile.Darken(_CriteriaBasedDarkeningTileData.normalTileDarkeningColor, "Critter Collection Stopped");
                }

                // Register new tile destructing event
                target.GetComponent<Tile>().TryFindContentOfType(out item);
                if (item != null)
                {
                    item.Destroying += TileDestroying;
                }
            });
        }
        public void StartJumpAnimationCoroutine()
        {
            // Passes 0.85 to the pre-jump coroutine and ties it to this component's coroutine
            // owner.
            jumpCoroutine = Coroutines.Start(PlayAnimationBeforeJumpingToNextTile(0.85f), coroutine);
        }
        private void TileDestroying(Ixtarex.Engine.Component comp)
        {
            // Works on currentTileGameObject, not on the component passed in.
            Tile t = currentTileGameObject.GetComponent<Tile>();

            if (state == CritterState.Dizzy)
            {
                currentTileGameObject.GetComponent<Tile>().Darken(_CriteriaBasedDarkeningTileData.normalTileDarkeningColor, null);
                // For a dizzy critter the tile is darkened and, if it no longer reports a critter,
                // reset again at once.
                if (!t.HasCritter)
                {
                    ResetDarkening();
                }
            }

            t.TryFindContentOfType(out DestructibleItem item);

            // Detaches both handlers so a destroyed tile cannot call back twice.
            if (item != null)
            {
                item.OnBeforeHit -= TileDestroying;
                item.Destroying -= TileDestroying;
            }
        }
        private void OnBeforeClusterCollectionSubscribe()
        {
            // Only critters JIP are allowed to darken
            if (!clusterContainsCritter) return;

            var cluster = clusterizer.Cluster;
            // Returns early on an empty cluster or when Jokerizer finds no joker cluster; null
            // indices and missing tiles are skipped one by one.
            if (cluster.Count == 0) return;

            Jokerizer.TryGetJokerClusterAndList(cluster, out var jokerCluster);
            if (jokerCluster == null) return;

            foreach (var index in jokerCluster.Indices)
            {
                if (index == null) continue;
                Tile tile = level.GetTile(index.Value);

                if (tile == null) continue;
                tile.Darken(_CriteriaBasedDarkeningTileData.normalTileDarkeningColor, "Jokerizer Darkening");
            }
        }
        public void RemoveCoroutine()
        {
        }
        private void KillCritter()
        {
            // Deactivates the game object rather than destroying it.
            GameObject.SetActive(false);
        }

        private TileLightUp _TileLightUp;
        public TileLightUp TileLightUp { set => _TileLightUp = value; }

        /// <summary>
        /// These helpers act on the Tile component of currentTileGameObject, so that field must be
        /// set first.
        /// </summary>
        public void DarkenTile() => currentTileGameObject.GetComponent<Tile>().Darken();
        public void ResetDarkening() => currentTileGameObject.GetComponent<Tile>().ResetDarkening();
        public void SetTileFadeColor(Ixtarex.Engine.Color fadeTo) => currentTileGameObject.GetComponent<Tile>().SetFadeColor(fadeTo);
        #endregion
        #region Constructor
        public Critter()
        {
        }
        #endregion
        #region IFastAccess
        void IFastAccess.SetFastValue(int token, int level, System.Object value)
        {
            // Forwards a token-keyed value write to FastAccess using this type's static token map.
            FastAccess.SetFastValue<Critter>(Critter.__FastAccessMap, this, token, level, value);
        }
        #endregion
    }
}
