/*
 * Replaces the box's own tile when a colour-specific cluster is about to be collected. Between
 * OnStart and OnStop the component subscribes to the EventManager's BeforeClusterCollectionStarted
 * event. ClusterDeterminant decides whether a cluster qualifies. Each Tile element that holds a
 * target type is then passed to TryReplaceTile, which acts only when that element is the box's
 * assigned Tile and the random roll succeeds. The actual swap is delegated to TileReplacer. Tile
 * and TileReplacer are set from outside and must be assigned before the event fires.
 */
using Game.DataTables.Skills;
using Game.Scripts.Common.Utils.Random;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.ChameleonBox
{
    [Component("Scripts/LevelMechanics/ChameleonBox/ChameleonBox")]
    public class ChameleonBox : Component
    {
        /// <summary>
        /// Write-only from outside. TryReplaceTile compares every cluster tile against this
        /// reference, so only this one tile can be replaced.
        /// </summary>
        public Tile Tile { set; private get; }

        /// <summary>
        /// Write-only from outside and used only in ReplaceTile. It must be assigned before any
        /// qualifying cluster reaches this box's tile.
        /// </summary>
        public TileReplacer TileReplacer { set; private get; }

        /// <summary>
        /// This is resolved anew on every access. Subscribing and unsubscribing each do their own
        /// lookup, so the -= only detaches the handler if both resolve to the same EventManager.
        /// </summary>
        private EventManager EventManager
        {
            get { return Game.Components.Find.First<EventManager>(); }
        }

        public override void OnStart()
        {
            StartListenCollection();
        }

        public override void OnStop()
        {
            StopListenCollection();
        }

        private void StartListenCollection()
        {
            EventManager.BeforeClusterCollectionStarted +=
                OnBeforeClusterCollectionStarted;
        }

        private void StopListenCollection()
        {
            EventManager.BeforeClusterCollectionStarted -=
                OnBeforeClusterCollectionStarted;
        }

        /// <summary>
        /// Non-qualifying clusters are ignored as a whole. Within a qualifying cluster, non-Tile
        /// elements and tiles without a target type are skipped before TryReplaceTile is reached.
        /// </summary>
        private void OnBeforeClusterCollectionStarted(Cluster cluster, bool hasFollowUp)
        {
            ClusterDeterminant determinant = new ClusterDeterminant(cluster);
            if (determinant.IsInColorSpecificCluster)
            {
                foreach (IClusterElement element in cluster)
                    if (element is Tile)
                    {
                        Tile tile = element as Tile;
                        if (tile.ContainsTargetType())
                            TryReplaceTile(tile);
                    }
            }
        }

        private void TryReplaceTile(Tile tile)
        {
            // Every box receives every cluster event, so this reference check is what limits each
            // box to its own tile.
            if (Tile != tile)
                return;

            if (RandomChance.YouHaveBeenLucky(100))
            {
                ReplaceTile(tile);
                tile.ClearTargetType();
            }
        }

        private void ReplaceTile(Tile tile)
        {
            // Replace takes no argument, so the target is handed over through TileToReplace first.
            TileReplacer.TileToReplace = tile;
            TileReplacer.Replace();
        }
    }
}
