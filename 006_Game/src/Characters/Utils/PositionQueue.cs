/*
 * Queues tiles first in, first out. Enqueuing a cluster adds each of its tiles in the order the
 * cluster lists them, and Count and IsEmpty report on the queue.
 */
using System.Collections.Generic;
using Game.Scripts.TapLogic;

namespace Game.Characters.Utils
{
  internal partial class PositionQueue
  {
    private readonly Queue<Scripts.Tile> positionQueue = new Queue<Scripts.Tile>();

    public int Count { get { return positionQueue.Count; } }
    public bool IsEmpty { get { return positionQueue.Count == 0; } }

    public void Enqueue(Cluster cluster) 
    {
      foreach (var tile in cluster.TilesInCluster) this.HandleTile(tile);
    }

    private void HandleTile(Scripts.Tile tile)
    {
      positionQueue.Enqueue(tile);
    }
  }
}
