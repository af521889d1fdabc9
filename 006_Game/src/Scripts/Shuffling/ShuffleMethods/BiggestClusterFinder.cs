using System.Collections.Generic;
using System.Linq;

namespace Game.Scripts.Shuffling.ShuffleMethods
{
    /// <summary>
    /// Finds how big the biggest cluster among tiles is, by clustering method.
    /// </summary>
    public class BiggestClusterFinder
    {
        /// <summary>
        /// The size of the biggest squad: touching tiles of one kind (tag).
        /// </summary>
        public Dictionary<ClusteringMethod, int> Lookup(IEnumerable<Tile> tiles)
        {
            var open = new System.Collections.Generic.HashSet<Tile>(tiles);
            int biggest = 0;
            while (open.Count > 0)
            {
                var first = open.First();
                open.Remove(first);
                var cluster = new Queue<Tile>(new[] { first });
                int size = 0;
                while (cluster.Count > 0)
                {
                    var tile = cluster.Dequeue();
                    size++;
                    foreach (var neighbour in tile.Neighbours.Where(neighbour => neighbour.Tag == first.Tag && open.Remove(neighbour)))
                        cluster.Enqueue(neighbour);
                }
                biggest = System.Math.Max(biggest, size);
            }
            return new Dictionary<ClusteringMethod, int> { { GraphBasedClusteringMethod.Squad, biggest } };
        }
    }
}
