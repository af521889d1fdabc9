/*
 * Base for tile components that act on the tile's cluster once a delay ends, then either destroy
 * their own tile or finish through a hook. Init stores the delay, completion callback and provider
 * type and caches the Tile component. OnDelayEnded runs Act, which gives two callbacks to the
 * connection traversal. One queues OnTileAction through each visited tile's neighbor action. The
 * other runs OnTileActionIntermezzo and then the completion callback. Subclasses supply both hooks
 * and may override OnActEnd.
 */
namespace Game.Scripts
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Game.Scripts.Conditions;
    using Game.Scripts.Destructible;
    using Game.Scripts.TapLogic;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Logs;

    public abstract class TileAction : DelayedComponent, IPausable
    {
        protected TapLogic.ClusterProviderType providerType;
        private Action<Tile> onCollectionComplete;
        private List<DestructibleItem> destructibleItems;
        private bool indestructible;

        protected Tile Tile { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Init(Time? delay, Action<Tile> onCollectionComplete, TapLogic.ClusterProviderType providerType = ClusterProviderType.User)
        {
            // Init must run before the delay ends, because Act reads the callback and the Tile set
            // here.
            this.delay = delay;
            this.onCollectionComplete = onCollectionComplete;
            this.providerType = providerType;

            // Looked up once; Act later uses its DestructionHandler, so a GameObject without a
            // Tile fails there, not here.
            this.Tile = this.GameObject.GetComponent<Tile>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            base.OnStart();

            // A missing parent only logs a warning with the object's name and instance id; start
            // goes on.
            if (this.GameObject.Parent == null)
            {
                Log.Warning("[TileAction] OnStart, transform.parent is null, gameObject: " + this.GameObject.name + "" + ", instanceId: " + this.GameObject.GetInstanceID());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDelayEnded()
        {
            this.Act();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected abstract void OnTileAction();

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected abstract void OnTileActionIntermezzo();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Act()
        {
            // Copied to a local so both lambdas use the callback as it stood when Act began.
            var complete = this.onCollectionComplete;

            this.TileConnectDisconnect.TraverseConnections(
                this.Cluster,
                false,
                (t) =>
                {
                    t.ActionOnTileNeighbor(() =>
                    {
                        // The tile action is skipped if the component is null or disabled by the
                        // time the neighbor callback runs.
                        if (this != null && this.enabled)
                        {
                            this.OnTileAction();
                        }
                    });
                },
                false,
                (t) =>
                {
                    // The intermezzo hook runs regardless; only the completion callback is gated
                    // on the component still being non-null and enabled.
                    this.OnTileActionIntermezzo();
                    if (complete != null && (this != null && this.enabled))
                    {
                        complete(t);
                    }
                });

            // Runs as soon as TraverseConnections returns, whatever the callbacks have done by
            // then.
            if (!this.indestructible)
            {
                this.Tile.DestructionHandler.Destroy();
            }
            else
            {
                this.OnActEnd();
            }
        }

        /// <summary>
        /// Reached from Act only when indestructible is true; empty by default.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnActEnd()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisableComponent(Component component)
        {
            component.enabled = false;
        }
    }
}
