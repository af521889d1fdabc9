/*
 * Base component for tile items that lose health when hit. Creation sets health to the maximum for
 * destructible items or 0 otherwise and records it as the original health. Each hit raises
 * OnBeforeHit, lowers health for destructible items, lets the subclass refresh its visuals through
 * RefreshItem, and fires the cluster-started-popping event when health reaches zero. Starting
 * registers the idle and level-end clips on the parent's animation component.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Game.Scripts.Events;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Game.Scripts.TapLogic;

namespace Game.Scripts.Destructible
{
    public abstract partial class DestructibleItem : Component
    {
        public delegate void BeforeHitHandler(DestructibleItem destructibleItem);
    
        [Scriptable]
        public event BeforeHitHandler OnBeforeHit;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<string> hitVfx;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool waitForHitVfx;

        public List<string> HitVfx { set { hitVfx = value; } }

        public virtual bool WaitForHitVfx { set { waitForHitVfx = value; } }

        protected int currentHealth;
        protected int originalHealth;

        Tile Tile => GameObject.GetComponentInParent<Tile>();

        public Tile Subject => Tile;

        /// <summary>
        /// The tile objects related to the item (the level adds each tile it places).
        /// </summary>
        public List<GameObject> RelationList { get; } = new List<GameObject>();

        public virtual int CurrentHealth
        {
            set
            {
                currentHealth = value;
                // Setting health from outside refreshes the visuals at once.
                RefreshItem();
            }
        }

        /// <summary>
        /// Read once in OnCreate to set the starting health.
        /// </summary>
        public abstract int MaximumHealth { get; }

        /// <summary>
        /// Whether the item has health left.
        /// </summary>
        protected bool CheckHealthPositive()
        {
            return currentHealth > 0;
        }

        public string CurrentHitVfx { get; private set; }

        public void Hit()
        {
            // Listeners run before any health check, so they see every hit, including ignored
            // ones.
            OnBeforeHit?.Invoke(this);

            // Only an item that started above 1 health ignores hits once dead.
            if (originalHealth > 1 && currentHealth <= 0) { return; }

            bool IsDestructible = originalHealth > 0;
            // An item whose original health is 0 never loses health and never fires the popping
            // event.
            if (IsDestructible) { currentHealth--; }

            RefreshItem();

            // With original health 3, the third hit takes health to 0 and fires
            // ClusterStartedPoppingEvent; a fourth hit returns early.
            if (IsDestructible && currentHealth <= 0)
            {
                EventManager eventManager = GameObject.GetComponentInParent<EventManager>();
                eventManager.Fire(eventManager.ClusterStartedPoppingEvent);
            }
        }

        protected abstract void RefreshItem();

        /// <summary>
        /// Whether hits lower the item's health; an indestructible item starts and stays at 0.
        /// </summary>
        protected virtual bool IsDestructible()
        {
            return true;
        }

        protected override void OnCreate()
        {
            Log.Assert(GameObject != null, "Destructible item has no game object");

            // Health starts at the subclass's maximum, so MaximumHealth must already be computable
            // when the component is created.
            currentHealth = IsDestructible() ? MaximumHealth : 0;
            originalHealth = currentHealth;
        }

        public override void OnStart()
        {
            // Checked before RegisterClips adds clips, so StopAll depends only on whether the
            // parent came with an "idle" clip.
            bool containsKey = GameObject.Parent.Animation.Animations.ContainsKey("idle");
            RegisterClips();
            if (!containsKey) GameObject.Parent.Animation.StopAll();

            void RegisterClips()
            {
                var animationComponent = GameObject.Parent.Animation;

                // The level's idle clip is copied from "idle" or, failing that, from "idle_" plus
                // the creature visual element's id; with neither, none is created.
                if (!animationComponent.ContainsClip(Level.ANIM_IDLE_NAME))
                {
                    const string CLIP_NAME = "idle";
                    if (animationComponent.Animations.ContainsKey(CLIP_NAME))
                    {
                        animationComponent.CreateClip(Level.ANIM_IDLE_NAME, animationComponent.Animations[CLIP_NAME]);
                    }
                    else
                    {
                        CreatureVisualElement creatureVisualElement = GameObject.Parent.GetComponent<CreatureVisualElement>(false);
                        if (creatureVisualElement != null && animationComponent.ContainsClip(string.Concat(CLIP_NAME, "_", creatureVisualElement.Id)))
                        {
                            animationComponent.CreateClip(Level.ANIM_IDLE_NAME, animationComponent.Animations[string.Concat(CLIP_NAME, "_", creatureVisualElement.Id)]);
                        }
                    }
                }

                if (!animationComponent.ContainsClip(Level.ANIM_LEVEL_END_NAME))
                {
                    // A level-end clip is always present after start.
                    animationComponent.CreateClip(Level.ANIM_LEVEL_END_NAME, new LevelEndAnimation());
                }
            }
        }

        public virtual void TryToDestroy(ClusterProviderType providerType = ClusterProviderType.User)
        {
            Hit();
        }

        #region Utilities
        public void ChangeBodyForVfxDuration(GameObject go)
        {
            EmbeddedAnimatorComponent animator = go.GetComponentInChildren<EmbeddedAnimatorComponent>(true);
            // When the given object's animator finishes the current hit VFX clip, this item's
            // animations stop and its last child takes the model and materials of that object's
            // parent.
            animator.ClipEnd += delegate (object sender, AnimatorEventArgs e)
            {
                if (e.ClipNameWithoutFramework == CurrentHitVfx)
                {
                    GameObject.Animation.StopAll();
                    GameObject.Children[GameObject.Children.Count - 1].GetComponent<MeshRenderer>(false).Mesh.RawModel = go.Parent;
                    GameObject.Children[GameObject.Children.Count - 1].GetComponent<MeshRenderer>(false).Mesh.Materials = go.Parent.GetComponentInChildren<MeshRenderer>(true).Materials;
                }
            };
        }
        #endregion
    }
}
