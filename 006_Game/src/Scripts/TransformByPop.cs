/*
 * After each collected cluster, refreshes the ordered aspects of every tile in the level and
 * removes the Settled lock from each tile. OnStart subscribes ClusterCollected to the level's
 * event and OnStop removes it, so the handler is paired with the component's lifetime. StartUpdate
 * raises a flag that blocks further passes until the level's effect coordinator calls back from
 * its resolution timer.
 */
namespace Game.Scripts
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Game.Scripts.TapLogic;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Logs;

    [Component("Scripts/Transform By Pop", false)]
    public class TransformByPop : Component
    {
        private const string kConfigCategory = "Config";

        [System.ComponentModel.Category(kConfigCategory)]
        public List<string> AffectingTags { set; private get; }

        [System.ComponentModel.Category(kConfigCategory)]
        public Vector2 PositionChange { private get; set; }

        [System.ComponentModel.Category(kConfigCategory)]
        public bool PositionChangeIsTileSize { set; private get; }

        [System.ComponentModel.Category(kConfigCategory)]
        public float PositionChangeSpeedPerSecond { set; private get; }

        private Dictionary<string, string> Tags { get; }

        /// <summary>
        /// Searched anew on each access; subscribe and unsubscribe must find the same Level for the
        /// removal to match.
        /// </summary>
        private Level Level => Game.Components.Find.First<Level>();

        private bool updating;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            this.Level.OnClusterCollected += this.ClusterCollected;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            this.Level.OnClusterCollected -= this.ClusterCollected;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClusterCollected(Cluster cluster)
        {
            this.StartUpdate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartUpdate()
        {
            // A collection that arrives while a pass is pending, or while disabled, is dropped,
            // not queued.
            if (this.updating || !this.enabled)
            {
                return;
            }
            this.updating = true;

            var allTiles = this.Level.AllTiles;
            foreach (var tile in allTiles)
            {
                foreach (var canBePopped in tile.aspects.ofType_EF.orderedList_EG)
                {
                    canBePopped.RefreshState();
                }
                // Done after that tile's aspects are refreshed.
                tile.RemoveLockFromState(Tile.State.Settled);
            }
            // updating is cleared only in this callback; if it never fires, later collections are
            // all ignored.
            this.Level.EffectCoordinator.StartResolutionTimer(() => {
                this.updating = false;
            });
        }
    }
}
