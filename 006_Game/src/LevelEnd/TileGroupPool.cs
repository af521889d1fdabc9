using System;
using Game.Scripts;

namespace Game.LevelEnd
{
    /// <summary>
    /// Makes the tile groups of the level end: width x height tiles, each from the tile factory.
    /// </summary>
    public class TileGroupPool<T> where T : TileGroup, new()
    {
        public T Create(Func<Level, Tile> tileFactory, Level level, int width, int height)
        {
            var group = new T();
            for (int i = 0; i < width * height; i++)
                group.Tiles.Add(tileFactory(level));
            return group;
        }
    }
}
