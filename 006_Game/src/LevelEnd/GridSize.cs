namespace Game.LevelEnd
{
    /// <summary>
    /// The size of a block of grid cells.
    /// </summary>
    public struct GridSize
    {
        public int Width { get; }
        public int Height { get; }
        public int TotalCount => Width * Height;

        public GridSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }
}
