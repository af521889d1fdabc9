/*
 * A rope attachment on a board tile that counts as a collectable worth 1 and can darken its parent
 * tile. On start it finds its parent tile on the board, subscribes to level-loaded and
 * joker-collected events, and hooks the DestructibleItem on its own object. Just before that item
 * is hit, it builds a copy of the parent tile at its own position: a pooled tile is emptied, given
 * a copy of the parent tile's object, and stripped of its MeshCollider2D, MeshRenderer2D and
 * TileGizmosRenderer. A joker-collected event re-enables its IConflictLine components once.
 */
using System.Linq;
using Game.BoardEffects;
using Game.Components;
using Game.DataTables;
using Game.Scripts.BoardElements;
using Game.Scripts.Collectors;
using Game.Scripts.Destructible;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using String = Ixtarex.Util.String;

namespace Game.Scripts
{
    [Ixtarex.Engine.Component("Scripts/RopeItem")]
    public class RopeItem : Attachment, IDarkenable, ICollectable, IReleaseable
    {
        public int CollectValue => 1;

        /// <summary>
        /// The tag a level goal counts this collectable under, and how many of it the goal needs.
        /// </summary>
        public string CounterTag { get; set; }
        public int NumForWin { get; set; }

        /// <summary>
        /// The name its <see cref="Game.Components.Tag"/> gives it.
        /// </summary>
        public string Tag => this.GameObject.GetComponent<Game.Components.Tag>()?.TagName;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public void DarkenTile()
        {
            // The light-up component is added to the parent tile's object on first use and reused
            // afterwards. ParentTile must be resolved by then.
            if (TileLightUp == null)
            {
                TileLightUp = ParentTile.GameObject.AddComponent<TileLightUp>();
            }
            
            TileLightUp.Enable();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public void ResetDarkening()
        {
            // Before the first DarkenTile, and with no TileLightUp set, this method and
            // SetTileFadeColor do nothing.
            TileLightUp?.Disable();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public void SetTileFadeColor(Color fadeTo)
        {
            TileLightUp?.SetFadeColor(fadeTo);
        }
        
        public TileLightUp TileLightUp { set; private get; }
        
        public bool ForceReleaseContentEnabled { set; private get; }
        
        public GameObject ParentTileGameObject { set; private get; }
        
        /// <summary>
        /// Looks up the Tile on each access. It is null while no parent object is set.
        /// </summary>
        private Tile ParentTile => ParentTileGameObject?.GetComponent<Tile>();

        private float InPositionZ => InPosition.z;
        
        private Level Level => Find.First<GameLogic>().Level;
        
        private Destructible.DestructibleItem destructible;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public override void OnStart()
        {
            AddListener<OnLevelLoadedEvent>(OnLevelLoaded);
            AddListener<JokerCollectedEvent>(OnJokerReplaced);
            
            SetParentTile();
            // The same object must carry a DestructibleItem, since its OnBeforeHit is subscribed
            // right away without a null check.
            destructible = GameObject.GetComponent<Destructible.DestructibleItem>();
            
            destructible.OnBeforeHit += OnBeforeHit;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void OnLevelLoaded()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void OnJokerReplaced(GameObject jokerGameObject, GameObject tileGameObject)
        {
            // Runs only once start has found the DestructibleItem. The listener then removes
            // itself, so conflict-line components are re-enabled once, whatever joker or tile the
            // event names.
            if (destructible != null)
            {
                SetConflictingComponentsEnabled(true);
                _ = RemoveListener<JokerCollectedEvent>(OnJokerReplaced);
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void SetParentTile()
        {
            var level = Game.Components.Find.First<Level>();
            // The board tile at this attachment's grid position becomes the parent only when this
            // component is among its components. Otherwise ParentTileGameObject keeps its earlier
            // value.
            var elementOnPos = level.Board.GetTile(GridPosition);
            
            if (elementOnPos.Components.Contains(this))
            {
                ParentTileGameObject = elementOnPos.GameObject;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void SetConflictingComponentsEnabled(bool enabled)
        {
            // Only components on this object that implement IConflictLine are switched.
            foreach (var conflictingComponent in GetAllComponentsInSelf()
                .Where(component => component is IConflictLine))
            {
                conflictingComponent.Enabled = enabled;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public override void OnStop()
        {
            RemoveListener<OnLevelLoadedEvent>(OnLevelLoaded);
            _ = RemoveListener<JokerCollectedEvent>(OnJokerReplaced);

            // destructible stays null if OnStart did not reach the lookup.
            if (destructible != null)
            {
                destructible.OnBeforeHit -= OnBeforeHit;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void OnBeforeHit(DestructibleItem obj)
        {
            var tag = GameObject.GetComponent<Tag>();
            
            // Nothing is cloned for an untagged rope or for one without a parent tile.
            if (tag == null) return;

            if(ParentTileGameObject != null)
                BuildContainedTileClone();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void BuildContainedTileClone()
        {
            // InPosition is set first because SetupContainedGameObjectClone takes the clone's z
            // from it. For example, a parent in-position z of 0 gives the rope and the clone a z
            // of -0.1.
            var initialTilePosition = Level.Board.GetRealWorldPositionFromBoardSpace(GridPosition);

            InPosition = new Vector3(initialTilePosition.x, initialTilePosition.y, ParentTile.InPosition.z - 0.1f);

            // The pooled tile is emptied before the parent's object is copied onto it. It is
            // started only after the copy and the stripping are done.
            var containedTile = String.Pool(DataResources.Prefabs.Gameplay_Board.Tile.Path);
            containedTile.GetComponent<Tile>().ReleaseContent();
            
            SetupContainedGameObjectClone(containedTile);
            SetupContainedTileClone(containedTile.GetComponent<Tile>());
            containedTile.StartComponent();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void SetupContainedGameObjectClone(GameObject containedGameObject)
        {
            // The copy keeps the x and y it gets from the parent's object. Its z and grid position
            // are then reset to the rope's in-position depth and the parent's grid cell.
            containedGameObject.Copy(ParentTileGameObject, true);
            containedGameObject.WorldPosition = new Vector3(containedGameObject.WorldPosition.x, containedGameObject.WorldPosition.y, InPosition.z);
            containedGameObject.GridPosition = new Vector2(ParentTile.GridPosition.x, ParentTile.GridPosition.y);
            containedGameObject.OnNewLevel = true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void SetupContainedTileClone(Tile containedTile)
        {
            // Each component is removed only when present, so the clone ends up without a
            // MeshCollider2D, MeshRenderer2D or TileGizmosRenderer.
            var collider = containedTile.GameObject.GetComponent<MeshCollider2D>();
            if (collider != null) containedTile.GameObject.RemoveComponent<MeshCollider2D>();
            
            var renderer = containedTile.GameObject.GetComponent<MeshRenderer2D>();
            if(renderer != null) containedTile.GameObject.RemoveComponent<MeshRenderer2D>();
            
            var gizmosRenderer = containedTile.GameObject.GetComponent<TileGizmosRenderer>();
            if(gizmosRenderer != null) containedTile.GameObject.RemoveComponent<TileGizmosRenderer>();
        }
    };
}
