/*
 * Holds a bitmap, a public border rectangle and a target width and height; Resize only stores the
 * new size through the Width and Height setters.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Drawing
{
	using Graphics = Ixtarex.Engine.UI.Flash.Display.Graphics;

	class BitmapDataSlicer
	{
		public Rectangle Borders;

		private Rectangle centerRect;
		private BitmapData bitmapData;
		private float bitmapWidth;
		private float bitmapHeight;
		private float resizedWidth;
		private float resizedHeight;

		public BitmapData BitmapData
		{
			set
			{
				bitmapData = value;
			}
		}
		public float Width
		{
			set
			{
				resizedWidth = value;
			}
		}
		public float Height
		{
			set
			{
				resizedHeight = value;
			}
		}
		public BitmapDataSlicer()
		{	}
		
		public void Resize(float width, float height)
		{
			Width = width;
			Height = height;
		}

		public void Update(Graphics graphics)
		{
			
		}
	}
}
