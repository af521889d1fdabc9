using System;

namespace Game.LevelEnd
{
    /// <summary>
    /// Sizes the blocks the level end places its bombs and rockets in.
    /// </summary>
    public static class GridHelper
    {
        /// <summary>
        /// The most nearly square block of at most count cells: e.g. 5 gives 2 x 2, 3 gives 1 x 3.
        /// </summary>
        public static GridSize CalculateGridSize(int count)
        {
            int width = Math.Max(1, (int)Math.Sqrt(count));
            return new GridSize(width, Math.Max(1, count / width));
        }
    }
}
