namespace Ixtarex.Engine
{
	/// <summary>
	/// The cells a GridField covers, inclusive at both ends.
	/// </summary>
	public struct GridFieldBounds
	{
		public int MinX;
		public int MinY;
		public int MaxX;
		public int MaxY;

		public GridFieldBounds(int minX, int minY, int maxX, int maxY)
		{
			MinX = minX;
			MinY = minY;
			MaxX = maxX;
			MaxY = maxY;
		}

		public Vector2 Min => new Vector2(MinX, MinY);

		public Vector2 Max => new Vector2(MaxX, MaxY);
	}
}
