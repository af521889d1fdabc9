namespace Ixtarex.Engine.UI.Flash.Geom
{
	/// <summary>
	/// A Flash-like point in a display object's space.
	/// </summary>
	public struct Point
	{
		public float x;
		public float y;

		public Point(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}
}
