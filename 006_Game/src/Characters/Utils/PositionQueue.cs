using System.Collections.Generic;
using Game.Scripts.TapLogic;
using Ixtarex.Util;

namespace Game.Characters.Utils
{
  internal partial class PositionQueue
  {
    private readonly Queue<Scripts.Tile> positionQueue = new Queue<Scripts.Tile>();

    public int Count { get { return positionQueue.Count; } }
    public bool IsEmpty { get { return positionQueue.Count == 0; } }

    /// <summary>
    /// Queues every tile of the cluster in the cluster's order, so Count counts tiles, not clusters.
    /// </summary>
    public void Enqueue(Cluster cluster) 
    {
      cluster.TilesInCluster.ForEach(this.HandleTile);
    }

    private void HandleTile(Scripts.Tile tile)
    {
      positionQueue.Enqueue(tile);
    }
  }
}
