/*
 * Collects a cluster on behalf of a skill in two passes. First it collects each PowerupTile with
 * collect data flagged as in-cluster. Then it walks every element and collects those at the
 * cluster's maximum level, while the rest fall.
 */
using System.Linq;
using Game.Scripts.TapLogic;
using Game.Scripts.TileActions;

namespace Game.Scripts.CharacterSkills
{
    internal class SkillTileCollector
    {
        private readonly Cluster cluster;
        private readonly TileCollectingFactory tileCollectingFactory;

        public SkillTileCollector(Cluster cluster)
        {
            this.cluster = cluster;
            tileCollectingFactory = new TileCollectingFactory();
        }

        /// <summary>
        /// Powerups are collected first. The level pass then visits every element again, powerups
        /// included.
        /// </summary>
        public void CollectCluster()
        {
            CollectPowerupsInCluster();
            CollectClusterByLevel();
        }

        private void CollectPowerupsInCluster()
        {
            // ienumerable uses yield returns, elements are checked one by one, not entire chain
            var elementsInPowerup = from clusterElement in cluster
                where clusterElement is PowerupTile
                select clusterElement;

            foreach (IClusterElement clusterElement in elementsInPowerup)
                CollectClusterElement(clusterElement);
        }

        private void CollectClusterElement(IClusterElement clusterElement)
        {
            // Each powerup gets fresh collect data from the factory, marked as in this cluster
            // before Collect is called.
            TileCollectData tileCollectData = tileCollectingFactory.CreateTileCollectData(clusterElement);
            tileCollectData.IsInCluster = true;
            tileCollectData.Cluster = cluster;
            clusterElement.Collect(tileCollectData);
        }

        private void CollectClusterByLevel()
        {
            // Example: with elements at levels 0, 1 and 2, the maximum is 2, so only the level-2
            // elements are collected.
            var maxLevel = cluster.GetMaxLevel();
            foreach (IClusterElement clusterElement in cluster)
            {
                // Elements below the maximum level get Fall instead of Collect.
                if (clusterElement.Level == maxLevel)
                    clusterElement.Collect();
                else
                    clusterElement.Fall();
            }
        }
    }
}
