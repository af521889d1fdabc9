using System;
using System.Collections.Generic;
using Game.Scripts.TapLogic;

namespace Game.Scripts.Powerups
{
    /// <summary>
    /// Groups tiles into clusters: neighbouring removable, clusterable tiles of one type letter and
    /// one layer. The board's size in cells is bounded by the tiles' neighbour links already.
    /// </summary>
    public class PrimitiveClusterizer
    {
        private readonly Func<Tile, bool> isClusterable;

        public PrimitiveClusterizer(Func<Tile, bool> isClusterable, int width, int height)
        {
            this.isClusterable = isClusterable;
        }

        public List<NodeCluster> Clusterize(List<ClusterNodeTile> nodes)
        {
            var nodesByTile = new Dictionary<Tile, ClusterNodeTile>();
            foreach (var node in nodes)
                nodesByTile[node.Tile] = node;

            var clusters = new List<NodeCluster>();
            var seen = new System.Collections.Generic.HashSet<Tile>();
            foreach (var node in nodes)
            {
                if (!node.Removable || !isClusterable(node.Tile) || !seen.Add(node.Tile))
                    continue;
                var cluster = new NodeCluster();
                var open = new Queue<ClusterNodeTile>();
                open.Enqueue(node);
                while (open.Count > 0)
                {
                    var current = open.Dequeue();
                    cluster.Add(current);
                    foreach (var neighbour in current.Tile.Neighbours)
                    {
                        if (nodesByTile.TryGetValue(neighbour, out var next) && next.Removable && next.Type == node.Type
                            && next.Layer == node.Layer && isClusterable(neighbour) && seen.Add(neighbour))
                            open.Enqueue(next);
                    }
                }
                clusters.Add(cluster);
            }
            return clusters;
        }

        /// <summary>
        /// A cluster found here, with its nodes by tile.
        /// </summary>
        public class NodeCluster : Cluster
        {
            public Dictionary<Tile, ClusterNodeTile> Nodes { get; } = new Dictionary<Tile, ClusterNodeTile>();

            /// <summary>
            /// The tile is not told of this cluster: a search's clusters are not the board's.
            /// </summary>
            internal void Add(ClusterNodeTile node)
            {
                Nodes[node.Tile] = node;
                AddElement(new ClusterElement { Tile = node.Tile });
                node.Tile.Clusters.Remove(this);
            }
        }
    }
}
