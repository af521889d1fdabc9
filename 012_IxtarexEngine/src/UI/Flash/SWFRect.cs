namespace Ixtarex.Engine.UI.Flash
{
	/// <summary>
	/// A rectangle as a movie stores it: its corners, in twips.
	/// </summary>
	public struct SWFRect
	{
		public int X1;
		public int Y1;
		public int X2;
		public int Y2;

		public SWFRect(int x1, int y1, int x2, int y2)
		{
			X1 = x1;
			Y1 = y1;
			X2 = x2;
			Y2 = y2;
		}

		public int GetWidth()
		{
			return X2 - X1;
		}

		public int GetHeight()
		{
			return Y2 - Y1;
		}
	}
}
