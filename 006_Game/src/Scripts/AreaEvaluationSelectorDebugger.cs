/*
 * Records one area's evaluation: the area, its candidate tiles, the affected cluster and the
 * score, all write-only.
 */
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Scripts
{
    public class AreaEvaluationSelectorDebugger
    {
        public GameObject Area { private get; set; }

        public IEnumerable<Tile> AvailableTiles { private get; set; }

        public TapLogic.Cluster AffectedTiles { private get; set; }

        public float Score { private get; set; }
    }
}
