using System.Collections.Generic;
using Game.Scripts;
using Ixtarex.Engine;

namespace Game.LevelEnd
{
    /// <summary>
    /// The tiles of one level-end bomb block or rocket row, and the object that shows them.
    /// </summary>
    public abstract class TileGroup
    {
        public List<Tile> Tiles { get; } = new List<Tile>();

        public GameObject VisualsObject { get; set; }
    }
}
