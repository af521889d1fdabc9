using System.Collections.Generic;
using Game.Scripts;

namespace Game.LevelEnd
{
    /// <summary>
    /// A block of level-end bombs.
    /// </summary>
    public class BombGroup : TileGroup
    {
        public IEnumerable<Tile> Bomb => Tiles;
    }
}
