using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Game.BoardEffects;
using Game.Components;
using Game.Levels.Action_Masks_for_Tiles;
using Game.Scripts.BoardElements;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using Action = System.Action;
using CategoryAttribute = System.ComponentModel.CategoryAttribute;
using DescriptionAttribute = System.ComponentModel.DescriptionAttribute;


namespace Game.Scripts
{
    ///<summary>
    /// represents a tile
    ///</summary>
    [Component("Scripts/Tile", false)]
    public partial class Tile : BoardElement, IPointerDownHandler, ICollectable, IDarkenable
    {
        const string kPropertiesCategory = "Properties";

        // how long a collected tile's glow takes to fade in, and again to fade out
        const float kGlowTransitionTime = 0.15f;
        
        public bool IsProtected { get; }

        /// <summary>
        /// The kind of object the tile holds.
        /// </summary>
        public ObjectType type { get; set; }

        /// <summary>
        /// What the tile is doing; a free tile has <see cref="NoMask"/>.
        /// </summary>
        public ActionMask ActionMask { get; set; } = new NoMask();

        /// <summary>
        /// The ball on the tile, if any.
        /// </summary>
        public Ball Ball { get; set; }

        /// <summary>
        /// The id of the tile's powerup (see <see cref="Powerups.PowerupID"/>).
        /// </summary>
        public int powerupID;

        public int PowerupID => powerupID;

        /// <summary>
        /// The level's other tiles within the neighbour distance of this one.
        /// </summary>
        public List<Tile> Neighbours
        {
            get
            {
                float maxDistance = Find.First<GameSettings>().MaxNeighbourDistance;
                return Find.First<Level>().AllTiles.FindAll(other => other != this &&
                    Vector3.Distance(other.GameObject.WorldPosition, this.GameObject.WorldPosition) <= maxDistance);
            }
        }

        /// <summary>
        /// The nearest neighbour on the right (on the tile's row, within half the neighbour
        /// distance up or down); null when there is none.
        /// </summary>
        public Tile Right => NearestInRow(1f);

        /// <summary>
        /// The nearest neighbour on the left; null when there is none.
        /// </summary>
        public Tile Left => NearestInRow(-1f);

        private Tile NearestInRow(float side)
        {
            float halfRow = Find.First<GameSettings>().MaxNeighbourDistance * 0.5f;
            return Neighbours
                .Where(other => (other.Position.x - Position.x) * side > 0f && Math.Abs(other.Position.y - Position.y) <= halfRow)
                .OrderBy(other => Math.Abs(other.Position.x - Position.x))
                .FirstOrDefault();
        }

        public bool HaveTag(string tag)
        {
            return this.NotNull(tag);
        }

        /// <summary>
        /// Drops what the tile's ball cluster has worked out about the ball.
        /// </summary>
        public void ClearCachedComputations()
        {
            this.Ball?.Cluster?.ResetHasBallCache();
        }
        
        /// <summary>
        /// Sets a tile in magnetic mode.
        /// </summary>
        public bool IsInMagnetic { get; set; }

        /// <summary>
        /// Sets a tile in OCB mode.
        /// </summary>
        public bool IsInOCB { get; set; }
        
        /// <summary>
        /// Sets a tile as tied up
        /// </summary>
        public bool IsTiedUp { get; set; }
        
        private bool isTappable;
        
        [Category(kPropertiesCategory)]
        /// <summary>
        /// Is a seeker allowed to hit this tile?
        /// </summary>
        public bool IsTappable
        {
            get { return this.isTappable; }
            set { this.isTappable = value; }
        }
        
        /// <summary>
        /// If a tile is tappable by seeker or not
        /// </summary>
        public bool IsTappableWithoutMagnet { get; }
        
        private bool shuffleable;
        
        [Category(kPropertiesCategory)]
        [Description("Is the fail-safe shuffle algorithm allowed to shuffle this tile?")]
        public bool Shuffleable
        {
            get { return this.shuffleable; }
            set { this.shuffleable = value; }
        }
        
        private bool explodable;
        
        [Category(kPropertiesCategory)]
        /// <summary>
        /// Is this tile's fate decided by a popped bomb?
        /// </summary>
        [Description("Will it explode/collected by nearby bombs?")]
        public bool Explodable
        {
            get { return this.explodable; }
            set { this.explodable = value; }
        }
        
        private bool isSensitive;
        
        [Category(kPropertiesCategory)]
        /// <summary>
        /// Is the tile's Field Fx Sensitive?
        /// </summary>
        [Description("Is affected by nearby collected tiles?")]
        public bool IsSensitive
        {
            get { return this.isSensitive; }
            set { this.isSensitive = value; }
        }
        
        [Category(kPropertiesCategory)]
        /// <summary>
        /// Is this Tile Scarce?
        /// </summary>
        [Description("Scarce tiles can be only collected by popping")]
        public bool IsScarce { get; set; }
        
        [Category(kPropertiesCategory)]
        /// <summary>
        /// Can this tile block explosions?
        /// </summary>
        [Description("Is it blocking explosions?")]
        public bool IsBlockingExplosion { get; set; }
        
        [Category(kPropertiesCategory)]
        /// <summary>
        /// Can this tile be replaced by for eg. a booster
        /// </summary>
        [Description("Can this tile be replaced by for eg. a booster")]
        public bool IsReplaceable  { get; set; }
        
        [Category(kPropertiesCategory)]
        /// <summary>
        /// Audio action played on collect
        /// </summary>
        [Description("Audio action played on collect")]
        public string CollectAudioAction { get; set; }
        
        [Category(kPropertiesCategory)]
        /// <summary>
        /// Audio action played on hit
        /// </summary>
        [Description("Audio action played on hit")]
        public string HitAudioAction { get; set; }
        
        /// <summary>
        /// Flyer instance resource name to be a part of the skill charge FX.
        /// Uses current color to determine the flyer instance's color
        /// </summary>
        [FileName("All", "*.tx")]
        [Category(kPropertiesCategory)]
        public string SkillChargeFlyerTemplateName { get; set; }
        
        /// <summary>
        /// Whether tile is currently being collected
        /// </summary>
        public bool IsBeingCollected { get; private set; }
        
        /// <summary>
        /// Is this tile collected by character skill
        /// </summary>
        public bool IsBeingCollectedBySkill { get; set; }
        
        /// <summary>
        /// Object is ignored by the physics node.
        /// </summary>
        public bool IsClickThrough { get; set; }
        
        public bool Indestructible { get; set; }
        
        public bool IsFakeTile { get; set; }
        
        public bool PreserveStateInContainer { get; set; }
        
        public bool IsDarkenable { get; set; }
        
        public bool IsBlockingOnlyVertical { get; set; }
        
        public Collider2D Collider
        {
            get { return this.collider; }
        }
        
        public RigidBody2D RigidBody
        {
            get { return this.rigidBody; }
        }
        
        public int CollectValue { get; }

        /// <summary>
        /// The tag a level goal counts this collectable under, and how many of it the goal needs.
        /// </summary>
        public string CounterTag { get; set; }
        public int NumForWin { get; set; }

        /// <summary>
        /// The name its <see cref="Game.Components.Tag"/> gives it.
        /// </summary>
        public string Tag => this.GameObject.GetComponent<Game.Components.Tag>()?.TagName;

        /// <summary>
        /// Where the tile stands in the world.
        /// </summary>
        public Vector3 Position => this.GameObject.WorldPosition;

        /// <summary>
        /// The board cursor over a position: the position on the board plane.
        /// </summary>
        public static Vector3 GetCursor(Vector3 position)
        {
            return new Vector3(position.X, position.Y, 0);
        }

        /// <summary>
        /// The tiles merged into this one when it replaced them.
        /// </summary>
        public List<Tile> MergedTiles { get; } = new List<Tile>();

        /// <summary>
        /// The clusters that hold the tile.
        /// </summary>
        public List<Cluster> Clusters { get; } = new List<Cluster>();

        public void ClearClusters()
        {
            Clusters.Clear();
        }

        private ClusterProvider boundProvider;
        private ClusterProvider ownProvider;

        /// <summary>
        /// Makes the tile collect through the provider (a cluster's root provider).
        /// </summary>
        public void BindProvider(ClusterProvider provider)
        {
            boundProvider = provider;
        }

        /// <summary>
        /// The provider the tile is collected through: the one bound to it, else its own, for the
        /// last cluster that took it in (made anew when another cluster takes it).
        /// </summary>
        public ClusterProvider TileProvider
        {
            get
            {
                if (boundProvider != null)
                    return boundProvider;
                var cluster = Clusters.LastOrDefault();
                if (ownProvider == null || ownProvider.Cluster != cluster)
                    ownProvider = new ClusterProvider(this, cluster);
                return ownProvider;
            }
        }

        /// <summary>
        /// Whether the tile is bound to the root provider of the cluster it provides for.
        /// </summary>
        public bool IsRootProvider => boundProvider != null && boundProvider.Tile == this && boundProvider.Cluster?.RootClusterProvider == boundProvider;

        /// <summary>
        /// The size of the matched cluster the tile replaced (0 when it replaced no cluster).
        /// </summary>
        public int tileReplaceMatchCount;

        /// <summary>
        /// Called once when the tile has replaced another; the level clears it afterwards.
        /// </summary>
        public Action OnTileReplaced { get; set; }

        /// <summary>
        /// Called when the level collects the tile, with the cluster it was collected as part of
        /// (null when that is its provider's own cluster).
        /// </summary>
        public Action<Tile, Cluster> OnCollected { get; set; }

        /// <summary>
        /// Runs the action after the delay, on this tile's clock.
        /// </summary>
        public void DOTweenDelayedCall(float delay, Action action)
        {
            new Operation(() => { }).AppendWait(delay).Append(action).Execute(this);
        }

        /// <summary>
        /// Turns on the renderers of the tile and its children.
        /// </summary>
        public void EnableRenderers()
        {
            foreach (var renderer in this.GameObject.GetComponentsInChildren<MeshRendererComponent>(true))
                renderer.Enabled = true;
        }

        /// <summary>
        /// Shows the tile as it is again: its own colour and render layers.
        /// </summary>
        public void UpdateView()
        {
            this.ResetDarkening();
            if (this.BaseRenderLayers != null)
                this.RestoreRenderLayer();
        }

        public float Radius { get; internal set; }
        
        public MaterialComponent TileMaterial { get; private set; }
        
        public bool DestroyAfterStageLeave { get; set; }
        
        public bool IsPowerup { get; private set; }
        
        public bool IsPreLevelBooster { get; set; }
        
        public bool IsBall { get; }
        
        public bool IsObstacle { get; }
        
        public bool ExcludedInCharacterSkill { get; set; }
        
        public bool HasAction { get; }
        
        public string HitVfxTemplateName { get; set; }
        
        public string PopVfxTemplateName { get; set; }
        
        public string ReplaceVfxTemplateName { get; set; }
        
        public string ImpactVfxTemplateName { get; set; }
        
        public System.Action<GameObject> PopVfxModifier { get; set; }
        
        public EventManager.FlyerParameters FlyerParamsOverride { get; set; }

        public bool GeneratedByDiscoBall { get; internal set; }

        /// <summary>
        /// The spawning point the tile belongs to; a replacing tile takes over the replaced one's.
        /// </summary>
        public Spawning.SpawningPoint SpawningPoint { get; set; }

        private RigidBody2D rigidBody;
        
        private Collider2D collider;
        
        private Coroutine coroutine;

        private float newOffsetY;

        // the visual objects shown for this tile when it has no meshes container
        private System.Collections.Generic.List<GameObject> visuals = new System.Collections.Generic.List<GameObject>();

        // the child that holds this tile's meshes, when it has one
        private GameObject meshesContainer;

        private int currentColorIndex;

        // the tint the tile's material was last given, reapplied when its mesh is replaced
        private Color baseColor;

        private System.Collections.Generic.List<MaterialComponent> spriteColors = new System.Collections.Generic.List<MaterialComponent>();

        // used as detach container in case this tile becomes a container
        private System.Collections.Generic.List<Attachment> attachments;
        
        /// <summary>
        /// called when this tile is collected.
        /// </summary>
        public event Action<Tile> OnBeingCollected;

        /// <summary>
        /// called when this tile it discarded.
        /// </summary>
        public event Action<Tile> OnBeingDiscarded;

        /// <summary>
        /// called when this tile is progressed to another one during shuffle.
        /// </summary>
        public event Action<Tile> OnBeingShuffled;
        
        /// <summary>
        /// called after this tile is shuffled.
        /// </summary>
        public event Action<Tile> OnAfterShuffled;

        /// <summary>
        /// called when this tile is destroyed.
        /// </summary>
        public event Action<Tile> OnDestroyed;

        /// <summary>
        /// called when this tile gets reset
        /// </summary>
        public event Action<Tile> OnBeingReset;

        public BoardEffects.TileLightUp TileLightUp { get; set; }

        public float OriginZPosition { get; set; }

	    public string BaseRenderLayers { get; private set; }
        
        /// <summary>
        /// The setter replaces the list reference, so Attach, Detach and OnStart act on whatever
        /// list is assigned here.
        /// </summary>
        public System.Collections.Generic.List<Attachment> Attachments
        {
            get { return this.attachments; }
            set { this.attachments = value; }
        }
        
        protected override void OnDestroy()
        {
            this.OnDestroyed?.Invoke(this);
            base.OnDestroy();
        }

        protected override void OnCreate()
        {
            this.IsTappable = true;
            // The level's collection of the tile collects it (once).
            this.OnCollected = (tile, cluster) => this.CollectTile();
            // TileLightUp is null when the object has no such component.
            this.TileLightUp = this.GameObject.GetComponent<BoardEffects.TileLightUp>();
            
            // The collider is looked up only when it is not cached. OnStop clears the reference,
            // so the next OnCreate looks it up again and adds a BoxCollider2D if none exists.
            if (this.collider == null)
            {
                this.collider = this.GameObject.GetComponent<Collider2D>();
                if (this.collider == null)
                {
                    this.collider = this.GameObject.AddComponent<BoxCollider2D>();
                }
            }

            // Radius is half the collider's width on x, scaled. For example, Scale.x 2 and Size.x
            // 0.5 give 0.5. The cast requires a BoxCollider2D, and any other collider type throws
            // here.
            this.Radius = this.collider.gameObject.WorldScale.x * ((BoxCollider2D)this.collider).Size.x * 0.5f;

            if (this.rigidBody == null)
            {
                this.rigidBody = this.GameObject.GetComponent<RigidBody2D>();
            }


            // GetValue(0) throws if there is no MaterialComponent among the children, inactive
            // ones included, so at least one is required. The comparison runs before TileMaterial
            // is reassigned, so a changed material is still detected.
            Array tileMaterials = this.GameObject.GetComponentsInChildren<MaterialComponent>(true).ToArray();
            // In case tile material has changed, reset darkening
            if (this.TileMaterial != (MaterialComponent)tileMaterials.GetValue(0) ||
                this.currentColorIndex != 0)
            {
                this.ResetDarkening();
            }

            this.TileMaterial = (MaterialComponent)tileMaterials.GetValue(0);

            this.spriteColors.Clear();
            // The list is cleared first so repeated OnCreate calls do not accumulate entries.
            this.spriteColors.AddRange(this.GameObject.GetComponentsInChildren<MaterialComponent>(true));
            // reset values
            this.baseColor = ColorConstants.White;
        }
        
        public override void OnStart()
        {
            if (this.attachments == null)
                this.attachments = new System.Collections.Generic.List<Attachment>();
            else
                this.attachments.Clear();
            
            this.attachments.AddRange(this.GameObject.GetComponentsInChildren<Attachment>());
            // Re-attaching with preservePosition keeps each child's world transform. The Contains
            // check in Attach stops the entries just added from being listed twice.
            for (int i = 0; i < this.attachments.Count; i++)
                this.Attach(this.attachments[i], true);

            // The render layers the tile's renderers start the level in, which RestoreRenderLayer
            // puts back.
            if (this.BaseRenderLayers == null)
                this.BaseRenderLayers = string.Join("|", this.GameObject.GetComponentsInChildren<MeshRendererComponent>(true).Select(renderer => renderer.GameObject.RenderLayers));
        }

        public override void OnStop()
        {
            if (this.visuals != null)
            {
                this.visuals.ForEach(gameObject => gameObject?.RemoveComponent<IInterceptor>());
                if (this.visuals.Count > 0) this.visuals.Clear();
            }
    
            if (this.coroutine != null)
            {
                // The running coroutine is stopped so it cannot act on the tile after it stops.
                this.coroutine.Cancel();
            }

            this.coroutine = null;
            this.rigidBody = null;
            this.collider = null;
            this.IsSensitive = false;
            this.IsScarce = false;
            this.TileLightUp = null;
            // Relies on OnStart having created the list, since Clear on a null list throws.
            this.attachments.Clear();
            
            // Handlers are removed one by one from a snapshot of the invocation list, so a reused
            // instance raises nothing to earlier listeners.
            if (this.OnBeingCollected != null)
            {
                var subscribers = this.OnBeingCollected.GetInvocationList();
                for (int i = 0; i < subscribers.Length; i++)
                {
                    this.OnBeingCollected -= (System.Action<Tile>)subscribers[i];
                }
            }

            if (this.OnBeingReset != null)
            {
                var subscribers = this.OnBeingReset.GetInvocationList();
                for (int i = 0; i < subscribers.Length; i++)
                {
                    this.OnBeingReset -= (System.Action<Tile>)subscribers[i];
                }
            }

            if (this.OnBeingShuffled != null)
            {
                var subscribers = this.OnBeingShuffled.GetInvocationList();
                for (int i = 0; i < subscribers.Length; i++)
                {
                    this.OnBeingShuffled -= (System.Action<Tile>)subscribers[i];
                }
            }

            if (this.OnAfterShuffled != null)
            {
                var subscribers = this.OnAfterShuffled.GetInvocationList();
                for (int i = 0; i < subscribers.Length; i++)
                {
                    this.OnAfterShuffled -= (System.Action<Tile>)subscribers[i];
                }
            }

            base.OnStop();
        }
        
        /// <summary>
        /// Sets the world position for this tile's visuals child
        /// </summary>
        public void SetVisualWorldPosition(Vector3 pos)
        {
            if (this.meshesContainer != null)
            {
                // Only the container moves. The attachment and visual loops below run only when
                // there is no container.
                this.meshesContainer.WorldPosition = pos;
                return;
            }
            // This means there is no mesh container. Meshes are directly attached to the tile gameobject.
            
            // Move attachments first
            for (int i = 0; i < this.attachments.Count; i++)
            {
                Attachment att = this.attachments[i];
                // Attachments for which ReceiveEvent<EventDropDown>() returns true keep their
                // current position. All others are moved before the meshes.
                if (!att.ReceiveEvent<EventDropDown>())
                {
                    att.SetVisualWorldPosition(pos);
                }
            }
            // Move meshes now
            for (int i = 0; i < this.visuals.Count; i++)
            {
                GameObject dobj = this.visuals[i];
                
                // Null entries in visuals are skipped rather than dereferenced.
                if (dobj == null)
                    continue;
                 dobj.Transform.Position = pos;
            }
        }

        /// <summary>
        /// Sets the local position for this tile's visuals child
        /// </summary>
        public void SetVisualLocalPosition(Vector3 pos)
        {
            if (this.meshesContainer != null)
            {
                this.meshesContainer.LocalPosition = pos;
                return;
            }
            
            // This means there is no mesh container. Meshes are directly attached to the tile gameobject.
            
            // Move attachments first
            for (int i = 0; i < this.attachments.Count; i++)
            {
                Attachment att = this.attachments[i];
                if (!att.ReceiveEvent<EventDropDown>())
                {
                    att.SetVisualLocalPosition(pos);
                }
            }
            
            // Move meshes now
            for (int i = 0; i < this.visuals.Count; i++)
            {
                GameObject obj = this.visuals[i];
                
                if (obj == null)
                    continue;
                
                obj.LocalPosition = pos;
            }
        }
        
        /// <summary>
        /// Removes an attachment from this
        /// </summary>
        public void Detach(Attachment attachment)
        {
            // The attachment is unparented before it is removed from the list. A missing list is
            // created, so Detach works before OnStart, and removing an attachment that is not
            // listed does nothing.
            attachment.transform.SetParent((Transform)null, false);
            
            if (this.attachments == null)
                this.attachments = new System.Collections.Generic.List<Attachment>();

            // remove current attachment from attachments
            this.attachments.Remove(attachment);
            
            attachment.GameObject.RemoveComponent<BoardElements.HolderComponent>();
        }

        // preservePosition - keeps the world position of the given attachment
        // necessary to keep attachment transform untouched when attaching a predeployer
        // this method is be called in instantiation phase
        // if it's moved to prepare phase, then we can remove this
        public void Attach(Attachment attachment, bool preservePosition = false) 
        {
            // A null attachment is ignored. With preservePosition the world transform is kept
            // through the reparent.
            if (attachment != null)
            {
                if (this.attachments == null)
                    this.attachments = new System.Collections.Generic.List<Attachment>();

                // set this to hold the attachment
                attachment.SetHolder(this.GameObject);
                
                // in case we don't preserve position, it'll be placed on top of this
                if (!preservePosition)
                    attachment.transform.SetParent(this.GameObject.Transform, false);
                else
                {
                    // change parent in world position
                    attachment.transform.SetParent(this.GameObject.Transform, true);
                }
                
                // add/refresh attachment in list
                if (!this.attachments.Contains(attachment))
                {
                    // Each attachment stays listed once, however often it is attached.
                    this.attachments.Add(attachment);
                }
            }
        }

        /// <summary>
        /// Runs the action on each of this tile's attachments, with its index.
        /// </summary>
        public void PerformWithAttachments(Action<Attachment, int> action)
        {
            if (this.attachments == null)
                return;

            var current = this.attachments.ToArray();
            for (int i = 0; i < current.Length; i++)
                action(current[i], i);
        }

        public void Attach(List<Attachment> attachments)
        {
            if (attachments != null)
            {
                for (int i = 0; i < attachments.Count; i++)
                {
                    this.Attach(attachments[i]);
                }
            }
        }
        
        /// <summary>
        /// False once the tile is being collected, so a tile is collected only once.
        /// </summary>
        public bool CanBeCollected()
        {
            return !this.IsBeingCollected;
        }

        public void OnPointerDown()
        {
            // Pointer down raises OnBeingCollected directly, without the CanBeCollected guard or
            // the collected-tile count used in CollectTile, then hands the press on to the board;
            // a press the board refuses (its input blocked) leaves the tile as it was.
            var level = Find.First<GameLogic>().Level;
            if (level.IsInputBlocked) return;
            this.InvokeBeingCollected();
            level.OnPressTile(this);
        }
        
        /// <summary>
        /// Set this tile's texture OffsetY
        /// </summary>
        public void SetTexOffsetY(float offsetY)
        {
            this.newOffsetY = offsetY;
        }

        public void InvokeBeingCollected()
        {
            // The flag is set even when nobody is subscribed, and this method never clears it.
            this.IsBeingCollected = true;
            EventManager.Instance?.NotifyTileBeingCollected(this);
            EventManager.Instance?.OnTileCollected?.Invoke(this, false);
            
            Action<Tile> beingCollected = this.OnBeingCollected;
            if (beingCollected != null)
            {
                // The event is emptied before the call, so each subscriber runs at most once, and
                // a nested call from inside a handler finds no subscribers.
                this.OnBeingCollected = null;
                try
                {
                    // A multicast delegate stops at the first subscriber that throws, so this
                    // catch hides the error and also skips every subscriber after it in the
                    // invocation list.
                    beingCollected(this);
                }
                catch (Exception)
                {
                }
            }
        }

        public void InvokeBeingReplaced()
        {
            // Raises OnBeingCollected, not a separate replace event, then clears IsBeingCollected.
            // With no subscribers the flag is left as it was.
            Action<Tile> beingCollected = this.OnBeingCollected;
            if (beingCollected != null)
            {
                this.OnBeingCollected = null;
                try
                {
                    beingCollected(this);
                }
                catch (Exception)
                {
                }
                finally
                {
                    this.IsBeingCollected = false;
                }
            }
        }

        public void InvokeBeingDiscarded()
        {
            Action<Tile> beingDiscarded = this.OnBeingDiscarded;
            if (beingDiscarded != null)
            {
                this.OnBeingDiscarded = null;
                
                try
                {
                    beingDiscarded(this);
                }
                catch (Exception)
                {
                }
                finally
                {
                    // IsBeingCollected is cleared only when OnBeingDiscarded had subscribers.
                    this.IsBeingCollected = false;
                }
            }
        }

        public void InvokeBeingShuffled(Tile destinationTile)
        {
			// With no destination, a new instance is made from this object's template even if
			// nobody is subscribed. Subscribers get the destination tile, not this one.
			if (destinationTile == null)
				destinationTile = ((GameObject)this.GameObject.Template.ConvertToNodeType(new TemplateContext(), typeof(GameObject))).GetComponent<Tile>();
			
			Action<Tile> beingShuffled = this.OnBeingShuffled;
            if (beingShuffled != null)
            {
                this.OnBeingShuffled = null;

                try
                {
                    beingShuffled(destinationTile);
                }
                catch (Exception)
                {
                }
                finally
                {
                    // IsBeingCollected is cleared only when OnBeingShuffled had subscribers.
                    this.IsBeingCollected = false;
                }
            }
        }
        
        public void InvokeAfterShuffled()
        {
            Action<Tile> afterShuffled = this.OnAfterShuffled;
            if (afterShuffled != null)
            {
                this.OnAfterShuffled = null;
                
                // Unlike the other raisers there is no try/catch, so a throwing subscriber reaches
                // the caller after the event has already been emptied.
                afterShuffled(this);
            }
        }

        public void ResetRigidBody()
        {
            if (this.RigidBody != null)
            {
                this.RigidBody.BodyType = RigidBodyType2D.Dynamic;
                this.RigidBody.LinearVelocity = new Vector2(0, 0);
            }
        }
        
        public void DisableMeshes()
        {
            // The fast-value flag is cleared first, in both branches.
            this.SetFastValue(ConstantsFast.TokenMeshesEnabled, ConstantsFast.StorageIndex, false);
            
            // Without a container, the mesh of every visual is disabled.
            if (this.meshesContainer == null)
            {
                // This part is for tiles that have meshes attached directly to the tile GO
                for (int i = 0; i < this.visuals.Count; i++)
                {
                    MeshComponent mesh = this.visuals[i]?.GetComponent<MeshComponent>();
                    
                    if (mesh != null)
                        mesh.Enabled = false;
                }
                return;
            }
            
            // This part is for tiles that have a meshesContainer child
            for (int i = 0; i < this.meshesContainer.Children.Count; i++)
            {
                MeshComponent mesh = this.meshesContainer.Children[i].GetComponent<MeshComponent>();
                
                if (mesh != null)
                {
                    mesh.Enabled = false;
                    // With a container, only the first child that has a MeshComponent is disabled,
                    // and later meshes stay enabled.
                    break;
                }
            }
        }
        
        #region Color Fading
        
        /// <summary>
        /// Overriden variant for tiles
        /// </summary>
        public void DarkenTile()
        {
            // Uses the first MaterialComponent among the children, inactive ones included, and
            // sets only its _Color. Other materials keep their color.
            MaterialComponent tileMaterial = this.GameObject.GetComponentInChildren<MaterialComponent>(true);
            if (tileMaterial != null)
            {
                Vector3 colorToVector = ColorConstants.DarkerTileColor;
                tileMaterial.AddShaderParam("_Color", colorToVector);
            }
        }
        
        /// <summary>
        /// Overriden variant for tiles
        /// </summary>
        public void ResetDarkening()
        {
            MaterialComponent tileMaterial = this.GameObject.GetComponentInChildren<MaterialComponent>(true);
            if (tileMaterial != null)
            {
                Vector3 colorToVector = ColorConstants.White;
                tileMaterial.AddShaderParam("_Color", colorToVector);
            }
        }
        
        /// <summary>
        /// Tints the tile's material (its shader's _Color) and keeps the tint as its base colour.
        /// </summary>
        public void SetTileFadeColor(Color fadeTo)
        {
            this.baseColor = fadeTo;
            MaterialComponent tileMaterial = this.GameObject.GetComponentInChildren<MaterialComponent>(true);
            if (tileMaterial != null)
            {
                tileMaterial.AddShaderParam("_Color", fadeTo);
            }
        }

        /// <summary>
        /// Makes the tile glow while it is collected: its light-up fades in and back out.
        /// </summary>
        public void TriggerGlowTileBeingCollected()
        {
            this.TileLightUp?.LightUp(kGlowTransitionTime, 1.0f, true, 0.0f, kGlowTransitionTime);
        }

        #endregion

        /// <summary>
        /// The value of this tile's member that the token and level name (tokens in
        /// <see cref="ConstantsFast"/>); the type's default when the tile has no such member.
        /// </summary>
        public T GetFastValue<T>(int token, int level)
        {
            for (Type type = this.GetType(); type != null; type = type.BaseType)
            {
                foreach (System.Reflection.PropertyInfo property in type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (property.GetIndexParameters().Length == 0 && FastTokenKey.Compute(property.Name, level).token == token)
                        return (T)property.GetValue(this);
                }
            }
            return default(T);
        }

        /// <summary>
        /// Replaces this tile's mesh with the obj provided.
        /// </summary>
        public void ReplaceMeshObj(GameObject itemToShow)
        {
            // remove component receive event so it doesn't stay idle
            itemToShow.RemoveComponent<ReceiveEvent>();
            
            // Remove and mark previous visual for recycling
            if (this.visuals.Count >= 1)
            {
                // Only the first visual is marked for recycling. Any others in the list are left
                // as they were.
                GameObject displayedVisual = this.visuals[0];
                if (displayedVisual != null)
                {
                    displayedVisual.RemoveComponent<IInterceptor>();
                    displayedVisual.AddComponent<AutoRecycle>();
                }
            }

            // Show the new object;
            itemToShow.RemoveComponent<NonSerializedGameObject>();

            if (this.meshesContainer != null)
            {
                // The container is hidden rather than removed, and the new object takes its local
                // position so it sits where the old meshes were. Without a container the object is
                // neither reparented nor added to visuals.
                this.meshesContainer.SetActive(false);
                itemToShow.Transform.SetParent(this.GameObject.Transform, false);
                itemToShow.LocalPosition = Vector3.zero + this.meshesContainer.LocalPosition;
                itemToShow.SetActive(true);
                // Set up this new mesh so that it fits the position of the ones we are dropping
                this.visuals.Clear();
                
                // After the clear, visuals holds only the new object, so later position and mesh
                // calls act on it alone.
                this.visuals.Add(itemToShow);
            }

            itemToShow.SetActive(true);
            
            // Change the view color to be the same as before
            if (this.baseColor != null)
            {
                // Reapplies the stored base color so the new mesh matches the previous fade.
                this.SetTileFadeColor(this.baseColor);
            }
        }
        
        /// <summary>
        /// Used for swapping the attachments on tile swap
        /// </summary>
        internal void ReplaceAttachments(Tile tileToReplace) 
        {
            // Detach this' attachments
            this.attachments.ForEach((x) => 
            {
                x.SetHolder(null);
                x.transform.SetParent((Transform)null, false);
            });
            this.attachments.Clear();
            
            // Attach tile to replace's attachments = copy
            tileToReplace.attachments.ForEach((x) =>
            {
                // Skips this tile itself if it appears in the other tile's list, so it never
                // becomes its own attachment.
                if ((Component)x != this)
                {
                    x.transform.SetParent(this.transform, false);
                    x.SetHolder(this.GameObject);
                    this.attachments.Add(x);
                }
            });
            
            // Detach attachments of tile to replace = copy
            tileToReplace.attachments.ForEach((x) => 
            {
                // The other tile's list is not cleared, so these attachments stay listed there as
                // well as here. Only their holder is dropped.
                x.SetHolder(null);
                // The name match is exact and case-sensitive. For any other tile the attachment is
                // also unparented.
                if (tileToReplace.GameObject.Name == "RuneTile")
                {
                    // We are going to remove the rune tile later, so we don't want to detach the attachments otherwise it destroy them as well
                    return;
                }
                x.transform.SetParent((Transform)null, false);
            });
        }
        
        public void CollectOnSkillOver(ClusterProviderType clusterProviderType)
        {
		// Avoid collecting the same tile more than once
            if (!this.CanBeCollected())
                return;

            if (this == null)
                return;

            this.InvokeBeingCollected();
            Find.First<GameLogic>().Level.IncrementTilesCollectedCount();

            if (this.GetFastValue<bool>(ConstantsFast.TokenHasIntensity, ConstantsFast.StorageIndex))
                ProcessingHelper.ProduceCollect(this, this.GetFastValue<int>(ConstantsFast.TokenCollectValues, ConstantsFast.StorageIndex), NetworkManager.anySeeker);
            
            // RigidBody and the collider are used here without a null check, so a tile reaching
            // this point must have both. ResetRigidBody below is the only null-safe step.
            this.RigidBody.BodyType = RigidBodyType2D.Dynamic;
            this.PerformWithAttachments((target, _) =>
            {
                // Each attachment is collected with 0f and the given cluster provider passed
                // through, unlike CollectTile, which uses the defaults.
                target.Collect(CollectType.Collect, 0f, clusterProviderType);
            });

            this.collider.Enabled = false;
            
            // Runs after the attachments are collected. It sets the body dynamic again and zeroes
            // its velocity.
            this.ResetRigidBody();
            this.ResetDarkening();
        }
        
        public void RestoreRenderLayer()
        {
            // Set the render layer to what it was before when the level started
            List<string> layers = new List<string>();
            // BaseRenderLayers must be set, because Split on null throws. For example, "a|b" with
            // two renderers gives the first renderer a and the second b. With three renderers, all
            // three get a.
            object[] objLayers = this.BaseRenderLayers.Split('|');

            foreach (object obj in objLayers)
                layers.Add(obj.ToString());

            List<MeshRendererComponent> mrc = new List<MeshRendererComponent>();
            mrc.AddRange(this.GameObject.GetComponentsInChildren<MeshRendererComponent>(true));

            // With no renderer found, nothing changes.
            if (mrc.Count >= 1)
            {
                if (mrc.Count == layers.Count)
                {
                    for (int i = 0; i < mrc.Count; i++)
                        mrc[i].GameObject.RenderLayers = layers[i];
                }
                else
                {
                    for (int i = 0; i < mrc.Count; i++)
                        mrc[i].GameObject.RenderLayers = layers[0];
                }
            }
        }

        /// <summary>
        /// Collects this tile.
        /// </summary>
        private void CollectTile()
        {
            // Avoid collecting the same tile more than once
            if (!this.CanBeCollected())
                return;
            
            if (this == null)
                return;
            
            this.InvokeBeingCollected();
            
            Find.First<GameLogic>().Level.IncrementTilesCollectedCount();
            
            if(Find.First<GameLogic>().GameSkillSelectHelper.TriggerSelectOnBoard.IsOn)
            {
                // When this toggle and TokenHasIntensity are both true, ProduceCollect runs twice
                // for one collection.
                ProcessingHelper.ProduceCollect(this, this.GetFastValue<int>(ConstantsFast.TokenCollectValues, ConstantsFast.StorageIndex), NetworkManager.anySeeker);                
            }
            
            if (this.GetFastValue<bool>(ConstantsFast.TokenHasIntensity, ConstantsFast.StorageIndex))
            {   
                ProcessingHelper.ProduceCollect(this, this.GetFastValue<int>(ConstantsFast.TokenCollectValues, ConstantsFast.StorageIndex), NetworkManager.anySeeker);
            }

            this.RigidBody.BodyType = RigidBodyType2D.Dynamic;
            this.PerformWithAttachments((target, _) => {
                target.Collect(CollectType.Collect);
            });
            this.collider.Enabled = false;
            // The glow is triggered after the collider is disabled and before the rigid body and
            // darkening are reset.
            if (Find.First<GameLogic>().GameSkillSelectHelper.TriggerGlowTile.IsOn)
                this.TriggerGlowTileBeingCollected();

            this.ResetRigidBody();
            this.ResetDarkening();
        }

        /// <summary>
        /// Readies the tile to be lit by a highlight: it looks up its light-up again if it has none.
        /// </summary>
        public void ParticipateInHighlight()
        {
            TileLightUp = TileLightUp ?? this.GameObject.GetComponent<BoardEffects.TileLightUp>();
        }

        /// <summary>
        /// The board cell holding the tile, if the board has cells.
        /// </summary>
        public Cell Cell { get; set; }

        /// <summary>
        /// A tile the player can select: one that is not being collected.
        /// </summary>
        public bool IsSelectable => CanBeCollected();

        public bool ContainsAttachment => this.attachments != null && this.attachments.Count > 0;

        /// <summary>
        /// A bomb blasts the area around it: a plain explosive or a level-end bomb, not a line or
        /// hammer blast.
        /// </summary>
        public bool IsBombOrUltraBomb()
        {
            var explosive = this.GameObject.GetComponent<Powerups.Explosive>();
            return explosive != null && (explosive.GetType() == typeof(Powerups.Explosive) || explosive is Powerups.LevelEndBomb);
        }

        /// <summary>
        /// Pushes the tile's body with the force along the direction.
        /// </summary>
        public void ApplyImpulse(float force, Vector3 direction)
        {
            this.RigidBody?.AddForce(new Vector2(direction * force), ForceMode2D.Impulse);
        }

        /// <summary>
        /// Whether a character skill may pick the tile: it is not excluded from the skills.
        /// </summary>
        public bool CanBeUsedForSkill => !this.ExcludedInCharacterSkill;

        /// <summary>
        /// The tile a tutorial points at to collect this one: the tile itself.
        /// </summary>
        public Tile CollectibleTile => this;

        /// <summary>
        /// The tile this one is collected through: the tile of its provider (itself unless it is
        /// bound to another tile's provider).
        /// </summary>
        public Tile Connector => this.TileProvider.Tile;

        /// <summary>
        /// The tile's +1 particles, its child of that name, which the level leaves behind where a
        /// replaced tile was.
        /// </summary>
        public Transform plusOneParticles => this.GameObject.Find(nameof(plusOneParticles))?.Transform;

        /// <summary>
        /// Turns the tile's renderers and collider on while it lies within the main camera's far
        /// distance, and off beyond it.
        /// </summary>
        public void EnableDisableComponentsByDistance()
        {
            var camera = State.GetCamera();
            if (camera == null)
                return;

            bool near = Vector3.Distance(camera.GameObject.WorldPosition, this.GameObject.WorldPosition) <= camera.Far;
            foreach (var renderer in this.GameObject.GetComponentsInChildren<MeshRendererComponent>(true))
                renderer.Enabled = near;
            if (this.collider != null)
                this.collider.Enabled = near;
        }

        /// <summary>
        /// Plays the tile's destroy animation, its meshes going out, then runs onComplete.
        /// </summary>
        public void RunDestroyAnimation(Action onComplete = null)
        {
            this.DisableMeshes();
            onComplete?.Invoke();
        }

        /// <summary>
        /// Plays the animation of a tile a skill powerup has just made: the tile glows up and back.
        /// </summary>
        public void RunSkillPowerupAnimation()
        {
            this.TriggerGlowTileBeingCollected();
        }

        /// <summary>
        /// Logs a board event of the tile while it is a valid source: it still has its object.
        /// </summary>
        public void LogEventIfValidSource(string message)
        {
            if (this.GameObject != null)
                Ixtarex.Logs.Log.Debug(nameof(Tile), message);
        }

        /// <summary>
        /// Makes the tile initialised for this one's cluster the powerup it turns into; isFake
        /// marks a tile made at a position no tile stands on.
        /// </summary>
        public void InitializePowerup(Tile powerupTile, bool isFake)
        {
            powerupTile.IsPowerup = true;
            powerupTile.IsFakeTile = isFake;
            powerupTile.MergedTiles.Add(this);
        }

        /// <summary>
        /// The object a camera follows for the tile: its own object, once the tile has started.
        /// </summary>
        public GameObject FollowedObject => this.Started ? this.GameObject : null;

        /// <summary>
        /// The powerup on this tile's object, which a selected powerup tile activates with.
        /// </summary>
        public Powerups.Powerup PowerupActivator => GameObject.GetComponent<Powerups.Powerup>();

        /// <summary>
        /// The level whose board holds this tile.
        /// </summary>
        public Level Level => GameObject.GetComponentInParent<Level>();

        /// <summary>
        /// Whether the tile's collection starts its flyer and impact effects; a skill's highlight turns them off.
        /// </summary>
        public bool StartFlyerAndImpactVFX { get; set; } = true;

        /// <summary>
        /// A pop effect template set for every tile at once.
        /// </summary>
        public static string OverridePopVfx { get; set; }

        /// <summary>
        /// Plays an effect made for this tile where the tile is.
        /// </summary>
        public void PlayCustomVfx(GameObject vfxObj, string vfxTemplateName)
        {
            vfxObj.WorldPosition = GameObject.WorldPosition;
            vfxObj.SetActive(true);
        }

        /// <summary>
        /// The tile's configuration as the combo search reads it: its object type's code and name.
        /// </summary>
        public TileConfig Config => new TileConfig { TypeCode = (int)type, Type = type.ToString() };

        public bool IsRemovable => !Indestructible;

        /// <summary>
        /// The stage the tile lives on; null for a tile of the whole level.
        /// </summary>
        public Stages.Stage StageSurvivalInfo => GameObject.GetComponentInParent<Stages.Stage>();

        /// <summary>
        /// Held in place while a merge takes it.
        /// </summary>
        public bool Pinned { get; set; }

        /// <summary>
        /// The tile's id: its kind's (tag's) place in the item table.
        /// </summary>
        public int ID => Find.First<Game.DataTables.ItemDataTable>().GetTileId(Tag);

        /// <summary>
        /// Raised when the tile moves, and when it is put somewhere at once.
        /// </summary>
        public event Action<Tile> OnMoved;

        public event Action<Tile> OnMovedInstantly;

        /// <summary>
        /// A pre-level booster's tile is a booster; the others are plain tiles.
        /// </summary>
        public BasicTile Element => IsPreLevelBooster ? BasicTile.Booster : BasicTile.None;

        /// <summary>
        /// The component that makes the tile's element, such as an obstacle.
        /// </summary>
        public Component TileElement { get; set; }

        /// <summary>
        /// The skill cluster a character's animation last set on this tile.
        /// </summary>
        public Cluster LastCluster { get; set; }

        /// <summary>
        /// The ball colour the tile's tag names (BallRed is Red); None for a tag that names no ball.
        /// </summary>
        public Game.Utils.BallColorUtils.BallColor GetBallColor()
        {
            return System.Enum.TryParse(Tag, out Game.Utils.BallColorUtils.BallTagName tagName) ? (Game.Utils.BallColorUtils.BallColor)tagName : Game.Utils.BallColorUtils.BallColor.None;
        }

        /// <summary>
        /// The provider type the tile's cluster provider was last collected as.
        /// </summary>
        public ClusterProviderType ClusterProviderType => TileProvider.ProviderType;

        /// <summary>
        /// True while the tile's life-cycle handler is a falling one.
        /// </summary>
        public bool IsFalling() => this.GameObject.GetComponent<TileLifeCycleHandler>() is IFallingTile;

        /// <summary>
        /// True once the tile is being collected.
        /// </summary>
        public bool IsDisappearing() => this.IsBeingCollected;

        /// <summary>
        /// Taps the tile as a press on it does.
        /// </summary>
        public void TriggerTap() => this.OnPointerDown();

        /// <summary>
        /// True while an ice cube is attached to the tile.
        /// </summary>
        public bool IsFrozen() => this.attachments != null && this.attachments.Any(a => a.GameObject.GetComponent<Game.Components.Tag>()?.TagName == Attachment.FrozenItemType);

        /// <summary>
        /// The first cluster that holds the tile; null when none does.
        /// </summary>
        public Cluster Cluster => Clusters.FirstOrDefault();

        /// <summary>
        /// The character whose animation controller holds the tile in its tree; null when none does.
        /// </summary>
        public Game.Characters.Animators.CharacterAnimationController ParentCharacter => this.GameObject?.GetComponentInParent<Game.Characters.Animators.CharacterAnimationController>();

        /// <summary>
        /// The game objects that stand on the tile: its game object's children.
        /// </summary>
        public IEnumerable<GameObject> GetGameObjects() => this.GameObject.Children;

        /// <summary>
        /// The component that holds the tile's ball colour; null on a tile with none.
        /// </summary>
        public TileColorComponent ColorComponent => this.GameObject.GetComponent<TileColorComponent>();
    }
}
