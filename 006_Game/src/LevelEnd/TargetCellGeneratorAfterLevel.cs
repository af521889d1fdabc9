using Ixtarex.Engine;

namespace Game.LevelEnd
{
    /// <summary>
    /// Hands out the board areas the level end places its bombs and rockets in, row by row from
    /// the top left cell, each area after the last one handed out.
    /// </summary>
    [Component("LevelEnd/TargetCellGeneratorAfterLevel", false)]
    public class TargetCellGeneratorAfterLevel : Component
    {
        private int nextX;
        private int nextY;
        private int rowHeight;

        /// <summary>
        /// The board's columns and rows of cells.
        /// </summary>
        public int Columns { get; set; }
        public int Rows { get; set; }

        /// <summary>
        /// The size of a cell on the board.
        /// </summary>
        public float CellSize { get; set; }

        /// <summary>
        /// The next free area of width x height cells; null when the board has no room left.
        /// </summary>
        public TargetCell GetNextCell(int width, int height)
        {
            if (nextX + width > Columns)
            {
                nextX = 0;
                nextY += rowHeight;
                rowHeight = 0;
            }
            if (width > Columns || nextY + height > Rows)
                return null;

            var cell = new TargetCell(nextX, nextY, width, height, CellSize);
            nextX += width;
            if (height > rowHeight)
                rowHeight = height;
            return cell;
        }
    }
}
