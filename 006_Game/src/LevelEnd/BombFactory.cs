using System;
using Game.Scripts;
using Ixtarex.Engine;

namespace Game.LevelEnd
{
    /// <summary>
    /// Makes the tiles of the level-end bombs.
    /// </summary>
    public class BombFactory
    {
        /// <summary>
        /// A tile with nothing on it, on an object of the level's world, with the material every
        /// tile is drawn with.
        /// </summary>
        public static Func<Level, Tile> EmptyTile { get; } = level =>
        {
            var tileObject = new GameObject(level.World, "EmptyTile");
            tileObject.AddComponent<MaterialComponent>();
            return tileObject.AddComponent<Tile>();
        };
    }
}
