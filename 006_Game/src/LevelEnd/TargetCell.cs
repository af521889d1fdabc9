using Ixtarex.Engine;

namespace Game.LevelEnd
{
    /// <summary>
    /// An area of board cells handed out for a level-end bomb or rocket: its first cell (X, Y), the
    /// span of cells it aligns to (AlignMin to AlignMax, relative to the first cell) and the
    /// position of its first cell on the board.
    /// </summary>
    public class TargetCell
    {
        public TargetCell(int x, int y, int width, int height, float cellSize)
        {
            X = x;
            Y = y;
            AlignMax = new Vector2Int(width - 1, height - 1);
            Position = new Vector2(x * cellSize, -y * cellSize);
        }

        public int X { get; }
        public int Y { get; }
        public Vector2Int AlignMin => Vector2Int.zero;
        public Vector2Int AlignMax { get; }
        public Vector2 Position { get; }
    }
}
