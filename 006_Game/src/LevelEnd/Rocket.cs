using System.Collections.Generic;
using Game.Scripts;

namespace Game.LevelEnd
{
    /// <summary>
    /// A row of level-end rockets.
    /// </summary>
    public class Rocket : TileGroup
    {
        public static TileGroupPool<Rocket> Pool { get; } = new TileGroupPool<Rocket>();

        public IEnumerable<Tile> Row => Tiles;
    }
}
