/*
 * Models a board slot that toggles between a closed box and an open slot holding a tile. Setting
 * State, a finished move and a shuffle all route through UpdateState. UpdateState fires OnOpened
 * or OnClosed, swaps the prefab name, and either spawns content through the level generator or
 * releases it. Level, input and stage events are subscribed in OnStart and removed in OnStop, and
 * MoveableTile's move-ended event is bound between OnAttach and OnDetach. ContainedTile and the
 * cached TileLightUp link the slot to the tile whose fade color it changes.
 */
namespace Game.Scripts
{
    using Game.BoardEffects;
    using Game.Components;
    using Game.Loader;
    using System;
    using Ixtarex.Engine;
    using Ixtarex.Util;
    using Ixtarex.Templates;
    using System.Diagnostics;
    using Game.Scripts.Stages;
    using Game.Scripts.LevelGenerator;
    using Game.DataTables;
    using Game.Scripts.BoardElements;
    using Game.Scripts.Collectors;

    [Component("Scripts/OpenCloseItem", false)]
    public partial class OpenCloseItem : Attachment, IDarkenable, IReleaseable
    {
        public enum ItemState
        {
            Open,
            Close
        }

        public Action OnOpened;
        public Action OnClosed;

        /// <summary>
        /// When false, AfterTileLeave ignores every collected tile.
        /// </summary>
        private bool forceReleaseContentEnabled;
        public bool ForceReleaseContentEnabled
        {
            set { forceReleaseContentEnabled = value; }
        }

        /// <summary>
        /// Items start closed. The State setter always reruns UpdateState, even when the assigned
        /// value equals the current one.
        /// </summary>
        private ItemState state = ItemState.Close;

        public ItemState State
        {
            set
            {
                this.state = value;
                this.UpdateState();
            }
        }

        /// <summary>
        /// True only during the single UpdateState call made from OnBeingShuffled. While set, it
        /// makes an open item spawn fresh content instead of reusing ContainedTile.
        /// </summary>
        private bool takenByShuffle;

        public bool TakenByShuffle
        {
            set { takenByShuffle = value; }
        }

        public bool IsOpen
        {
            get { return state == ItemState.Open; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Tile containedTile;
        public Tile ContainedTile
        {
            get { return containedTile; }
            private set { containedTile = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TileLightUp tileLightUp;

        /// <summary>
        /// Searches the current level for the tile whose Attachment component is this item, but
        /// only while ContainedTile is null. Once content is set it returns null, and it also
        /// returns null when no tile matches.
        /// </summary>
        private Tile openCloseTile
        {
            get
            {
                if (ContainedTile == null)
                {
                    var currentLevel = Find.First<Level>();
                    foreach (var tile in currentLevel.AllTiles)
                    {
                        if (tile.GetComponent<Attachment>() == this)
                        {
                            return tile;
                        }
                    }
                }

                return null;
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            var levelScript = Find.First<Level>();
            levelScript.OnTileCollected += AfterTileLeave;
            levelScript.OnLevelStarted += OnLevelStarted;

            InputManager.AddEventListener(InputConstants.INPUT_CLUSTER_COLLECTION_WILL_HAPPEN, OnBeingCollected);
            StageArmRollStarted.AddListener(this.OnStageTransitionFinished);
        }

        /// <summary>
        /// On level start, an open item with no content asks the generator to spawn. An open item
        /// that already holds content only caches its TileLightUp, and only if none is cached yet.
        /// </summary>
        public void OnLevelStarted()
        {
            if (this.state == Scripts.OpenCloseItem.ItemState.Open)
            {
                if (ContainedTile == null)
                {
                    this.SpawnContent();
                }
                else if (this.tileLightUp == null)
                {
                    this.TileLightUp = this.ContainedTile.GameObject.GetComponent<TileLightUp>();
                }
            }
        }

        /// <summary>
        /// Registered with StageArmRollStarted. It darkens the contained tile only while the item
        /// is open.
        /// </summary>
        private void OnStageTransitionFinished(Stage obj)
        {
            if (state == ItemState.Open)
            {
                DarkenTile();
            }
        }

        public override void OnStop()
        {
            base.OnStop();

            var levelScript = Find.First<Level>();
            levelScript.OnTileCollected -= AfterTileLeave;
            levelScript.OnLevelStarted -= OnLevelStarted;

            InputManager.RemoveEventListener(InputConstants.INPUT_CLUSTER_COLLECTION_WILL_HAPPEN, OnBeingCollected);
            StageArmRollStarted.RemoveListener(this.OnStageTransitionFinished);
        }

        /// <summary>
        /// Only items drawn on the BOARD_FRONT_2 or BOARD_FRONT_3 layers react. The flag is raised
        /// around UpdateState so an open item spawns new content, then lowered so later updates
        /// behave normally.
        /// </summary>
        public override void OnBeingShuffled(Tile to)
        {
            int layer = this.GameObject.Layer;
            if (layer == DrawingOrder.BOARD_FRONT_2 || layer == DrawingOrder.BOARD_FRONT_3)
            {
                this.takenByShuffle = true;
                this.UpdateState();
                this.takenByShuffle = false;
            }
        }

        /// <summary>
        /// After a shuffle the item is forced closed whatever its previous state. It is then
        /// refreshed so the closed prefab and OnClosed apply.
        /// </summary>
        public override void OnAfterShuffled()
        {
            this.state = ItemState.Close;
            this.ReleaseContent();
            this.UpdateState();
        }

        /// <summary>
        /// Runs for every tile the level collects. It acts only when forced release is enabled and
        /// the collected tile equals this attachment's Owner, then closes the item the same way a
        /// shuffle does.
        /// </summary>
        private void AfterTileLeave(Tile tile) {
            if (this.forceReleaseContentEnabled == false) { return; }

            if (this.Owner !=  null && this.Owner.Equals(tile)) {
                this.state = ItemState.Close;
                this.ReleaseContent();
                this.UpdateState();
            }
        }

        public override void OnAttach(Tile tile)
        {
            base.OnAttach(tile);

            // Assumes the attached object carries a MoveableTile. The handler is removed in
            // OnDetach, so a detached item stops reacting to moves.
            GameObject.GetComponent<MoveableTile>().OnMoveEnded += OnMoveEnded;
        }

        public override void OnDetach(Tile to) {
            base.OnDetach(to);

            GameObject.GetComponent<MoveableTile>().OnMoveEnded -= OnMoveEnded;
        }

        private void SpawnContent() {
            // spawn potentially already contained content
            var level = Find.First<Level>();
            var generator = level.Generator;
            generator.SpawnBalls();
            generator.SpawnDestructibles();
            generator.SpawnMoeables();
        }

        /// <summary>
        /// Refreshes every OpenCloseItem found on the same object, including this one.
        /// </summary>
        private void OnMoveEnded()
        {
            var cbds = GameObject.GetComponents<OpenCloseItem>();
            foreach(var cb in cbds)
            {
                cb.UpdateState();
            }
        }

        /// <summary>
        /// Callbacks fire before the prefab is swapped, so listeners run while the previous visual
        /// is still set. Open uses "Slot_A" and keeps existing content unless a shuffle is in
        /// progress, in which case it spawns. Closed uses "Box_Slot_A" and releases content.
        /// </summary>
        private void UpdateState() {
            var tile = GameObject.GetComponent<Tile>();
            var prefabComponent = tile.GameObject.GetComponent<PrefabComponent>();

            var opened = IsOpen;
            if (opened)
            {
                if (OnOpened != null)
                {
                    OnOpened();
                }
            }
            else
            {
                if (OnClosed != null)
                {
                    OnClosed();
                }
            }

            if (opened) {
                prefabComponent.Prefab = "Slot_A";

                // has already content
                if (ContainedTile != null && !takenByShuffle)
                {
                    if (this.tileLightUp == null)
                    {
                        this.TileLightUp = this.ContainedTile.GameObject.GetComponent<TileLightUp>();
                    }
                }
                else
                {
                    this.SpawnContent();
                }
            }
            else {
                prefabComponent.Prefab = "Box_Slot_A";
                ReleaseContent();
            }
        }

        /// <summary>
        /// Clears ContainedTile before releasing the light-up, so a repeated call finds no content
        /// and does nothing.
        /// </summary>
        public override void OnBeingCollected(Component tile) {
            var content = ContainedTile;
            if (content != null) {
                ContainedTile = null;
                content.GameObject.GetComponent<TileLightUp>().Release();
            }
        }

        /// <summary>
        /// The assigned value is stored as the cached light-up, but ContainedTile is taken from
        /// this object's own Tile component. That tile's TileLightUp is then tagged with this item.
        /// </summary>
        public TileLightUp TileLightUp
        {
            set
            {
                tileLightUp = value;
                containedTile = GameObject.GetComponent<Tile>();
                if (ContainedTile != null)
                {
                    ContainedTile.GameObject.GetComponent<TileLightUp>().Tag = this;
                }
            }
        }

        public void DarkenTile()
        {
            if (ContainedTile != null)
            {
                // An alpha of 0x7f is about half of 255, giving a half-transparent black fade.
                // ResetDarkening uses alpha 0 to clear it.
                ContainedTile.GameObject.GetComponent<TileLightUp>().SetFadeColor(Color.RGBA(0, 0, 0, 0x7f));
            }
        }

        public void ResetDarkening()
        {
            if (ContainedTile != null)
            {
                ContainedTile.GameObject.GetComponent<TileLightUp>().SetFadeColor(Color.RGBA(0, 0, 0, 0x00));
            }
        }

        public void SetTileFadeColor(Color fadeTo)
        {
            if (ContainedTile != null)
            {
                ContainedTile.GameObject.GetComponent<TileLightUp>().SetFadeColor(fadeTo);
            }
        }
    }
}
