using System.Collections.Generic;
using Game.Scripts;

namespace Game.DataTables
{
    /// <summary>
    /// The connection rules of one tile kind, as the clusterizer looks for double clusters.
    /// </summary>
    public class TileConnectionData
    {
        public List<DoubleClusterFinderRule> DoubleClusterFinderRules { get; } = new List<DoubleClusterFinderRule>();
    }
}
