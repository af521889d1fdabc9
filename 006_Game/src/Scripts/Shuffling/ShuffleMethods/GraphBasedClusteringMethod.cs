namespace Game.Scripts.Shuffling.ShuffleMethods
{
    /// <summary>
    /// The clustering methods of the graph-based shuffle; Squad clusters tiles of one kind that
    /// touch each other.
    /// </summary>
    public class GraphBasedClusteringMethod : ClusteringMethod
    {
        public static readonly GraphBasedClusteringMethod Squad = new GraphBasedClusteringMethod();
    }
}
