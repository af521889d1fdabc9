using System.Collections.Generic;
using System.Linq;
using Game.Components;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Finds the tiles of the largest cluster a tap can collect on a level, the move nearest to hand.
    /// </summary>
    [Component("Scripts/NearestMoveTileChecker")]
    public class NearestMoveTileChecker : Component
    {
        public static NearestMoveTileChecker Instance => Find.First<NearestMoveTileChecker>();

        public List<Tile> NearestTiles { get; private set; } = new List<Tile>();

        public void FindNearestTiles(Level level)
        {
            var cluster = level.PossibleClusters.OrderByDescending(c => c.Count).FirstOrDefault();
            NearestTiles = cluster == null ? new List<Tile>() : cluster.TilesInCluster.ToList();
        }
    }
}
