/*
 * A fill that draws a bitmap. BeginFill first lets the base class fit the region into the graphics
 * bounds, then starts a bitmap fill with the fill's matrix and repeat flag. Setting Path loads
 * nothing by itself; it only passes the path to the BeforeFileLoad subscribers.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Engine.UI.Sprites;
using Ixtarex.Util;

using System.ComponentModel;
using Ixtarex.Templates;

namespace Ixtarex.Engine.UI.Drawing.Fill
{
	using Graphics = Ixtarex.Engine.UI.Flash.Display.Graphics;

	public class BitmapFill : BitmapBasedFill, IImageLoader
	{
		private BitmapData bitmapData;
		private bool repeat;

		private BeforeFileLoadDelegate BeforeFileLoadHandler;

		[Browsable(false), TemplateIgnore(true)]
		public BitmapData BitmapData
		{
			set
			{
				// The first bitmap sets the region to its full size, so a 256x128 bitmap gives
				// (0,0,256,128); a later bitmap keeps that region.
				if (Region.Equals(Rectangle.Empty))
				{
					SetRegion(new Rectangle(0, 0, value.Width, value.Height));
				}

				bitmapData = value;

				FillChanged();
			}
		}

		[FileName("FilePath", "*.png;*.tga")]
		public string Path
		{
			set
			{
				BeforeFileLoadHandler?.Invoke(value);
			}
		}

		public bool Repeat
		{
			set
			{
				repeat = value;
			}
		}

		public event BeforeFileLoadDelegate BeforeFileLoad
		{
			add
			{
				BeforeFileLoadHandler += value;
			}
			remove
			{
				BeforeFileLoadHandler -= value;
			}
		}

		public BitmapFill() : base()
		{ }

		public BitmapFill(string path) : this()
		{
			// The constructor sets the path before anyone can subscribe, so no handler receives
			// this path.
			Path = path;
		}

		public override void BeginFill(Graphics g)
		{
			base.BeginFill(g);
			g.BeginBitmapFill(bitmapData, matrix2D, repeat);
		}

		public override void EndFill(Graphics g)
		{
			g.EndFill();
		}
	}
}
