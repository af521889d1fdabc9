/*
 * Joins two heart pieces and then flies the pair away. While matched, a trigger contact with an
 * object whose tag equals this tile's tag records that object's tile as the joined tile, lifts it
 * and this piece, and advances the animator. StartJoining moves the piece to a center point and
 * plays the join clip stretched to last mergingTimeInSeconds; IsExecuting and OnExecutingChanged
 * mark the span until the animator raises "End Tile Animation". At that point a flyer goes from
 * the joined tile to this piece, both tiles are hidden, and the flyer's completion destroys them.
 */
namespace Game.Scripts.BrokenHeartMechanic
{
    using DataTables;
    using Game.BoardElements;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Util;
    using Scripts.Events;
    using TapLogic;
    using Utils;
    using Game.Components;
    using Component = Ixtarex.Engine.Component;

    public class BrokenHeart : Component, IBoardActivity
    {
        #region Fields

        [Inspector]
        private Tile tile;

        [Inspector]
        private EmbeddedAnimatorComponent animator;

        [Inspector]
        private Collider2D collider;

        [Inspector]
        private string connectedVFXTemplateName;

        [Inspector]
        private string flyerObjectTemplateName;

        [Inspector]
        private string flyerTag;

        [Inspector]
        private string joinAnimationClipName;

        [Inspector]
        private bool matched;

        [Inspector]
        private bool disableRigidBodies;

        [Inspector]
        private float mergingTimeInSeconds;

        [Inspector]
        private float joiningZPosition;

        [Inspector]
        private HeartPiece pieceType;

        /// <summary>
        /// Backing delegate for OnExecutingChanged; it is raised with empty args each time
        /// IsExecuting flips, true in StartJoining and false at the end of the tile animation.
        /// </summary>
        private System.EventHandler onExecutingChanged;

        public event System.EventHandler OnExecutingChanged
        {
            add => this.onExecutingChanged += value;
            remove => this.onExecutingChanged -= value;
        }

        /// <summary>
        /// Null until a matching trigger contact; CreateFlyer, DisableTiles and DiscardBrokenHearts
        /// all read it, so they need that contact to have happened first.
        /// </summary>
        private Tile joinedTile;

        #endregion

        #region Properties

        public Tile Tile
        {
            set => this.tile = value;
        }

        public EmbeddedAnimatorComponent Animator
        {
            set => this.animator = value;
        }

        public Collider2D Collider
        {
            set => this.collider = value;
        }

        public string ConnectedVFXTemplateName
        {
            set => this.connectedVFXTemplateName = value;
        }

        public string FlyerObjectTemplateName
        {
            set => this.flyerObjectTemplateName = value;
        }

        public string FlyerObjectTag
        {
            set => this.flyerTag = value;
        }

        public string JoinAnimationClipName
        {
            set => this.joinAnimationClipName = value;
        }

        public bool IsMatched
        {
            set => this.matched = value;
        }

        public bool DisableRigidBodies
        {
            set => this.disableRigidBodies = value;
        }

        public float MergingTimeInSeconds
        {
            set => this.mergingTimeInSeconds = value;
        }

        public float JoiningZPosition
        {
            set => this.joiningZPosition = value;
        }

        public HeartPiece PieceType
        {
            set => this.pieceType = value;
        }

        public bool IsExecuting { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// OnStop removes exactly these handlers, so each start and stop pair leaves no duplicate
        /// subscriptions.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();

            this.collider.OnTriggerEnter2D += TriggerEntered;

            // The collider acts as a trigger unless disableRigidBodies is set.
            this.collider.IsTrigger = !this.disableRigidBodies;

            this.animator.EventHandlers += HandleTileEvent;
            this.animator.EventHandlers += HandleVFXEvent;
        }

        public override void OnStop()
        {
            base.OnStop();
            this.collider.OnTriggerEnter2D -= TriggerEntered;

            this.animator.EventHandlers -= HandleTileEvent;
            this.animator.EventHandlers -= HandleVFXEvent;
        }

        public void StartJoining(Vector3 centerPoint)
        {
            GameObject.WorldPosition = centerPoint;
            this.animator.Clip = this.joinAnimationClipName;
            // Scales playback so the clip lasts mergingTimeInSeconds: a 2 second clip with 0.5
            // seconds of merging gives a TimeScale of 4. The merging time must be above zero.
            this.animator.TimeScale = this.animator.Clip.Length.AsSeconds() / mergingTimeInSeconds;
            this.animator.Play();

            IsExecuting = true;
            this.onExecutingChanged?.Invoke(this, System.EventArgs.Empty);
        }

        private void TriggerEntered(Collider2D other)
        {
            // Clearing matched below makes the join happen at most once per match, even if more
            // contacts follow.
            if (this.matched && other.GameObject.Tag == this.tile.GameObject.Tag)
            {
                this.joinedTile = other.GameObject.GetComponent<Tile>(true);
                LiftUpTiles();
                this.matched = false;
                this.animator.OnEventCallback();
            }
        }

        private void LiftUpTiles()
        {
            // Both the joined tile and this piece's animator move by the same joiningZPosition
            // along Vector3.Up, so they stay level with each other.
            this.joinedTile.GameObject.WorldPosition += Vector3.Up * this.joiningZPosition;
            this.animator.transform.position += Vector3.Up * this.joiningZPosition;
        }

        private void HandleTileEvent(object sender, AnimatorEventArgs e)
        {
            if (e.Name == "End Tile Animation")
            {
                // The component is expected to be disabled when this event arrives; it is switched
                // back on before the flyer starts.
                Log.Assert(!this.Enabled, "BrokenHeart component is disabled by Step 2, should be enabled");
                this.Enabled = true;

                // Order matters: the flyer reads the joined tile's position before DisableTiles
                // deactivates it.
                CreateFlyer();

                DisableTiles();

                IsExecuting = false;
                this.onExecutingChanged?.Invoke(this, System.EventArgs.Empty);
            }
        }

        private void HandleVFXEvent(object sender, AnimatorEventArgs e)
        {
            if (e.Name == "End VFX")
            {
                // Each VFX sequence removes its own object once it reports its end.
                Destroy(e.Sequence.GameObject);
            }
        }

        private void CreateFlyer()
        {
            var itemData = DataTableManager.items.Get(this.flyerObjectTemplateName);
            var data = new Scripts.Events.EventManager.FlyerParameters(itemData, this.flyerTag,
                this.joinedTile.GameObject.WorldPosition);

            // The flyer takes this tile's name and targets this piece's position, starting 3.5
            // units lower along Vector3.Up than the joined tile.
            data.withName = this.tile.GameObject.name;
            data.FlyDestination = this.transform.position;
            data.startPosition += Vector3.Up * -3.5f;
            // On landing, the joined tile and the animator's object are destroyed.
            data.onComplete = DiscardBrokenHearts;

            data.moverCreateOptions =
                CreateOptions.SetActive |
                CreateOptions.AutoDisable |
                CreateOptions.ShouldDestroySeqOnComplete;

            Find.First<EventManager>().CreateFlyer(ref data, 0);
        }

        private void DiscardBrokenHearts()
        {
            this.joinedTile.GameObject.Destroy();
            this.animator.GameObject.Destroy();
        }

        private void DisableTiles()
        {
            // Colliders go off first so no further trigger contacts reach these tiles; the objects
            // are only deactivated here and are destroyed later by DiscardBrokenHearts.
            this.joinedTile.Collider.Enabled = false;

            this.collider.Enabled = false;
            this.joinedTile.GameObject.SetActive(false);
            this.tile.GameObject.SetActive(false);
        }

        #endregion

        public enum HeartPiece
        {
            Left = 0,
            Right = 1,
        }
    }
}
