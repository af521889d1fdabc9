using Ixtarex.Engine;

namespace Game.Scripts.TapLogic
{
    /// <summary>
    /// What provides a cluster's collection: the tile it stands for and its cluster, and how the
    /// level collects it (whether it is collected, after what delay, for which kind of provider).
    /// </summary>
    public class ClusterProvider
    {
        public ClusterProvider(Tile tile, Cluster cluster)
        {
            Tile = tile;
            Cluster = cluster;
        }

        public Tile Tile { get; }

        public Cluster Cluster { get; }

        /// <summary>
        /// The tag of the tile the provider stands for.
        /// </summary>
        public string Tag => Tile?.Tag;

        public bool IsCollected { get; set; }

        public ClusterProviderType ProviderType { get; set; }

        /// <summary>
        /// The delay of the collection; null while it is not being collected.
        /// </summary>
        public Time? Delay { get; set; }

        /// <summary>
        /// The sound the level plays when it collects the cluster.
        /// </summary>
        public string CustomCollectSoundString { get; set; }

        /// <summary>
        /// The template names of the balls and special tiles pooled at a level's start.
        /// </summary>
        public System.Collections.Generic.List<string> PooledBallTypes { get; } = new System.Collections.Generic.List<string>();

        public System.Collections.Generic.List<string> PooledSpecialTypes { get; } = new System.Collections.Generic.List<string>();
    }
}
