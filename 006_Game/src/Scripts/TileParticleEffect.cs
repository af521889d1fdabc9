using Game.Scripts.TapLogic;

namespace Game.Scripts
{
    /// <summary>
    /// What the particle effect of collected tiles plays for: the provider and the cluster of the
    /// last collection.
    /// </summary>
    public static class TileParticleEffect
    {
        public static ClusterProvider LastEffect;

        public static Cluster LastCluster;
    }
}
