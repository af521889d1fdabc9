/*
 * Describes one tile's move in a shuffle: the destination tile plus settable start and end
 * positions.
 */
using Ixtarex.Engine;

namespace Game.Scripts.Shuffling
{
    public class ShuffleChange
    {
        public Tile endTile;
        public Vector2 StartPosition { set; get; }
        public Vector2 EndPosition { set; get; }
        public ShuffleChange(Tile start, Tile end)
        {
            endTile = end;
        }
    }
}
