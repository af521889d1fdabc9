/*
 * Turns the level's possible clusters into a feature row with one float per cluster.
 */
using Game.Scripts;
using System.Linq;

namespace Game.AI.Extractors
{
    internal class ClusterSizeExtractor : FeatureExtractor
    {
        private const int MaxNumberOfFeatures = 80;

        private Level level;

        public ClusterSizeExtractor(Level level) : base(nameof(ClusterSizeExtractor))
        {
            this.level = level;
        }

        /// <summary>
        /// Each value is the cluster's Count, so clusters of 3 and 5 tiles give 3 and 5, before
        /// InjectAsIsOrPad with MaxNumberOfFeatures.
        /// </summary>
        protected override void ExtractFeature()
        {
            // One float per possible cluster, holding its computed score.
            Features = this.level.PossibleClusters.Select(c => (float)c.Count).InjectAsIsOrPad(MaxNumberOfFeatures);
        }

        protected override string FeatureToString()
        {
            return string.Join(",", Features);
        }
    }
}
