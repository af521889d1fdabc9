namespace Game.Scripts.Shuffling.ShuffleMethods
{
    /// <summary>
    /// A way of telling which tiles make a cluster, as the biggest-cluster search counts them.
    /// </summary>
    public class ClusteringMethod
    {
    }
}
