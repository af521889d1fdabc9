// Stands in for Xamarin.iOS CoreGraphics' CGRect, a rectangle in screen points (here: where a
// popover points). Only what the code calls.
namespace CoreGraphics
{
	/// <summary>A rectangle: origin and size in points.</summary>
	public struct CGRect
	{
		public double X;
		public double Y;
		public double Width;
		public double Height;

		public CGRect(double x, double y, double width, double height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}
	}
}
