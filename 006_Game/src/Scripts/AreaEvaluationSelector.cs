using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Game.Scripts.Stages;

namespace Game.Scripts
{
    /// <summary>
    /// Component whose settings live in Data, which AreaOfEffect fills before selection.
    /// </summary>
    public class AreaEvaluationSelector : Component
    {
        public AreaEvaluationSelectorData Data { get; set; }

        private void LogEvaluateArea(GameObject area, IEnumerable<Tile> availableTiles, TapLogic.Cluster affectedTiles, float score)
        {
            // Writes one JSON trace per evaluated area for test hooks. Each tile is printed as
            // tag[y, x] so boards compare as text.
            Ixtarex.Logs.Log.Debug("TestHooks", JsonConvert.SerializeObject(new
            {
                Log = "EvaluateArea",
                EffectId = $"{this.GameObject.Name}",
                SelectedAreaPosition = area.LocalPosition,
                AvailableTiles = availableTiles.Select(tile => $"{tile.Tag}[{tile.Position.Y}, {tile.Position.X}]").ToArray(),
                AffectedTiles = affectedTiles.TilesInCluster.Select(tile => $"{tile.Tag}[{tile.Position.Y}, {tile.Position.X}]").ToArray(),
                Score = score,
            }));
        }
    }
}
