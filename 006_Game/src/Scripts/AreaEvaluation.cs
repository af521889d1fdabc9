/*
 * Bundles a candidate area, the cluster of tiles it would affect and its score; outside code can
 * set these but never read them.
 */
using Ixtarex.Engine;
using Game.Scripts.TapLogic;

namespace Game.Scripts
{
    public class AreaEvaluation
    {
        public GameObject Area { private get; set; }

        public Cluster AffectedTiles { private get; set; }

        public float Score { private get; set; }

        public AreaEvaluation(GameObject area, Cluster affectedTiles, float score)
        {
            this.Area = area;
            this.AffectedTiles = affectedTiles;
            this.Score = score;
        }
    }
}
