/*
 * Builds the visible set of an active object on each update and hands it to the camera. OnUpdate
 * registers the object with the PvsManager singleton and stores the box's static and dynamic
 * visible rects under the returned token. It then moves each associated dynamic object's bounds
 * origin to the camera's 2D position and runs the filter build once per active IBounded component,
 * accumulating everything into one VisibilityInfo. The ComponentCacheBehavior setting controls how
 * ActiveBoundedComponents is cached. The add, remove and status-change handlers only set
 * componentCacheDirty, and the property rebuilds on its next read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ixtarex.Logs;
using static Ixtarex.Engine.PvsManager;

namespace Ixtarex.Engine
{
    [Component("Graphics/Visibility/Visible Set Dynamic Cull", false)]
    public class VisibleSetDynamicCull : Component
    {
        private VisibleSetObjectType type;
        private BoundedCacheBehavior componentCacheBehavior;
        private bool componentCacheDirty;
        private List<IBounded> boundedComponentsCache;
        private List<IBounded> boundedActiveComponentsCache;

        public VisibleSetObjectType Type { set => type = value; }

        // BoundedCacheBehavior: 0 - do NOT use a cache, 1 - use a static cache, 2 - use a cache that
        // is rebuild when needed (object or its children/components added or removed)
        public enum BoundedCacheBehavior { NoCache = 0, StaticCache = 1, DynamicCache = 2 }
        /// <summary>
        /// A cached mode builds the full list and subscribes the change handlers right away.
        /// NoCache unsubscribes the handlers and drops both lists.
        /// </summary>
        public BoundedCacheBehavior ComponentCacheBehavior
        {
            set
            {
                this.componentCacheBehavior = value;
                if (this.componentCacheBehavior != BoundedCacheBehavior.NoCache)
                    this.InitComponentCache();
                else
                    this.CleanComponentCache();
            }
        }

        public List<IBounded> ActiveBoundedComponents
        {
            get
            {
                switch (this.componentCacheBehavior)
                {
                    // This case returns the full IBounded list, whether or not each component is
                    // active, and rebuilds it through InitComponentCache when it is dirty or
                    // missing.
                    case BoundedCacheBehavior.StaticCache:
                        // returns the cache or rebuilds only if needed
                        if (this.componentCacheDirty || (this.boundedComponentsCache == null))
                            this.InitComponentCache();
                        return this.boundedComponentsCache;

                    // The full list and its subscriptions are built on first use. Later dirty
                    // reads rebuild the full list and refilter the active subset from it.
                    case BoundedCacheBehavior.DynamicCache:
                        // build once
                        if (this.boundedComponentsCache == null)
                        {
                            this.InitComponentCache();
                            this.boundedActiveComponentsCache = new List<IBounded>(boundedComponentsCache.Where(o => o.Active));
                        }
                        // return the active bounded components or rebuild if needed
                        if (this.componentCacheDirty || (this.boundedActiveComponentsCache == null))
                        {
                            // Later rebuilds rescan the components directly instead of calling
                            // InitComponentCache, so no handlers are subscribed again; they also
                            // clear the dirty flag.
                            this.boundedComponentsCache = new List<IBounded>(this.GameObject.Components.OfType<IBounded>());
                            this.boundedActiveComponentsCache = new List<IBounded>(boundedComponentsCache.Where(o => o.Active));
                            this.componentCacheDirty = false;
                        }
                        return this.boundedActiveComponentsCache;

                    case BoundedCacheBehavior.NoCache:
                    default:
                        // Without a cache, every read scans the components and returns a new list
                        // of the active ones.
                        return new List<IBounded>(this.GameObject.Components.OfType<IBounded>().Where(o => o.Active));
                }
            }
        }

        public override void OnUpdate()
        {
            if (!GameObject.Active)
            {
                // We still need to update inactive objects only once for editor gizmos
                // but not for playback as, for example after destroying a child, its last
                // visible set is no longer valid and we might want to avoid unintended actions
                return;
            }

            // The token is the key for the PvsManager tables used below.
            var managementToken = PvsManager.Instance.RegisterObj(GameObject);
            var box = GameObject.GetComponent<VisibleSetBox>();

            var visibleStaticRectComponent = box.GetVisibleRects(AreaType.Static);
            var visibleDynamicRectComponent = box.GetVisibleRects(AreaType.Dynamic);

            PvsManager.Instance.visibleStaticRectCache[managementToken] = visibleStaticRectComponent;
            PvsManager.Instance.visibleDynamicRectCache[managementToken] = visibleDynamicRectComponent;

            VisibilityInfo visibilityInfo = new VisibilityInfo();

            // Handle Dynamic Elements
            foreach (var moveableAssoc in PvsManager.Instance.AssociatedDynamics[managementToken])
            {
                // Each dynamic object associated with this token has its bounds origin placed at
                // the camera's 2D position before filtering.
                PvsManager.Instance.managedObjects[moveableAssoc].objInfo.bounds.origin =
                Camera.Position2D;
            }

            var boundedComponents = this.ActiveBoundedComponents;
            // The three lists are parallel, and each filter call receives index i together with
            // all of them.
            var boundsList = new List<AxisBox2>(boundedComponents.Select(a => a.Bounds));
            var positionList = new List<Vector2>(boundedComponents.Select(a => a.BoundsPosition));

            for (int i = 0; i < boundedComponents.Count; i++)
            {
                // visibilityInfo is passed by ref, so each index builds on what the earlier calls
                // left in it.
                BuildVisSetFilterCase.BuildVisibleSetFromClsComponent(i, visibleStaticRectComponent,
                    visibleDynamicRectComponent, ref visibilityInfo, boundedComponents, managementToken,
                    boundsList, positionList);
            }

            Camera.RegisterVisibleSet(GameObject, visibilityInfo);
        }

        private void InitComponentCache()
        {
            this.boundedComponentsCache = new List<IBounded>(this.GameObject.Components.OfType<IBounded>());

            // Child-object add and remove events are subscribed only when the object is a Layer;
            // component add and remove events are subscribed for any object.
            if ((this.GameObject as Layer) != null)
                this.GameObject.AnyChildGameObjectAdded += GameObject_AnyChildGameObjectAdded;
            if ((this.GameObject as Layer) != null)
                this.GameObject.AnyChildGameObjectRemoved += GameObject_AnyChildGameObjectRemoved;
            if (this.GameObject != null)
                this.GameObject.AnyChildComponentAdded += GameObject_AnyChildComponentAdded;
            if (this.GameObject != null)
                this.GameObject.AnyChildComponentRemoved += GameObject_AnyChildComponentRemoved;

            foreach (var c in this.GameObject.Components)
            {
                if (!(c is IBounded b))
                    continue;

                // Removing before adding keeps a component from receiving the handler twice when
                // the cache is built again.
                c.StatusChanged -= ComponentOnStatusChanged;
                c.StatusChanged += ComponentOnStatusChanged;
            }
        }

        private void CleanComponentCache()
        {
            if ((this.GameObject as Layer) != null)
                this.GameObject.AnyChildGameObjectAdded -= GameObject_AnyChildGameObjectAdded;
            if ((this.GameObject as Layer) != null)
                this.GameObject.AnyChildGameObjectRemoved -= GameObject_AnyChildGameObjectRemoved;
            if (this.GameObject != null)
                this.GameObject.AnyChildComponentAdded -= GameObject_AnyChildComponentAdded;
            if (this.GameObject != null)
                this.GameObject.AnyChildComponentRemoved -= GameObject_AnyChildComponentRemoved;

            foreach (var c in this.GameObject.Components)
            {
                if (!(c is IBounded b))
                    continue;

                c.StatusChanged -= ComponentOnStatusChanged;
            }

            // With both lists null, the next cached read rebuilds from scratch.
            this.boundedComponentsCache = null;
            this.boundedActiveComponentsCache = null;
            this.componentCacheDirty = false;
        }

        private void GameObject_AnyChildGameObjectAdded(object sender, GameObjectListItemArgs e)
        {
            // Components later added to or removed from this child reach the same handlers, which
            // hook or unhook their status change.
            e.Item.ComponentAdded += this.OnComponentAdded;
            e.Item.ComponentRemoved += this.OnComponentRemoved;
            this.componentCacheDirty = true;
        }

        private void GameObject_AnyChildGameObjectRemoved(object sender, GameObjectListItemArgs e)
        {
            e.Item.ComponentAdded -= this.OnComponentAdded;
            e.Item.ComponentRemoved -= this.OnComponentRemoved;
            this.componentCacheDirty = true;
        }

        private void GameObject_AnyChildComponentAdded(object sender, ComponentListItemArgs e)
        {
            this.OnComponentAdded(e.Value);
            this.componentCacheDirty = true;
        }

        private void GameObject_AnyChildComponentRemoved(object sender, ComponentListItemArgs e)
        {
            this.OnComponentRemoved(e.Value);
            this.componentCacheDirty = true;
        }

        private void OnComponentAdded(Component c)
        {
            // Only IBounded components affect the cache; any other component returns here without
            // marking it dirty.
            if (!(c is IBounded b))
                return;

            this.HookActiveChangedEvent(c);

            this.componentCacheDirty = true;
        }

        private void OnComponentRemoved(Component c)
        {
            if (!(c is IBounded b))
                return;

            this.UnhookActiveChangedEvent(c);

            this.componentCacheDirty = true;
        }

        private void HookActiveChangedEvent(Component c)
        {
            // Unsubscribing first prevents a duplicate handler when the same component is reported
            // as added more than once.
            c.OnStatusChanged -= ComponentOnStatusChanged;
            c.OnStatusChanged += ComponentOnStatusChanged;
        }

        private void UnhookActiveChangedEvent(Component c)
        {
            c.OnStatusChanged -= ComponentOnStatusChanged;
        }

        private void ComponentOnStatusChanged(object sender, Component.StatusChangedArgs e)
        {
            // Any status change of a hooked component marks the cache dirty; the event arguments
            // are not inspected.
            this.componentCacheDirty = true;
        }
    }
}
