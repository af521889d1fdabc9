/*
 * A fill that draws a gradient of the given type across a box, and the box also becomes the base
 * class's region for fitting. Colour stops are split into parallel colour and ratio arrays, and
 * setting the type or the stops raises Change.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

using Ixtarex.Templates;

using System;
using System.Collections.Generic;

namespace Ixtarex.Engine.UI.Drawing.Fill
{
	using Graphics = Ixtarex.Engine.UI.Flash.Display.Graphics;

	public partial class GradientFill : BitmapBasedFill
	{
		private GradientType gradientType;
		private float[] ratios;
		private Rectangle box;

		public GradientType GradientType
		{
			set
			{
				gradientType = value;
				FillChanged();
			}
		}

		public List<ColorStop> ColorStops
		{
			set
			{
				colors = new uint[value.Count];
				ratios = new float[value.Count];

				for (int i = 0; i < value.Count; ++i)
				{
					colors[i] = value[i].Color;
					ratios[i] = value[i].Ratio;
				}

				FillChanged();
			}
		}

		public Rectangle Box
		{
			set
			{
				box = value;
				SetRegion(value);
			}
		}

		public GradientFill(GradientType gradientType, List<ColorStop> colorStops, Rectangle box, Matrix? matrix2D = null) : this()
		{
			GradientType = gradientType;
			ColorStops = colorStops;
			Box = box;
			// Without a matrix argument, the identity matrix from the base class stays.
			this.matrix2D = matrix2D ?? this.matrix2D;
		}

		public GradientFill() : base()
		{ }
		
		public override void BeginFill(Graphics g)
		{
			base.BeginFill(g);
			// Each colour is stored as ARGB, so 0x80FF0000 unpacks to red 255, green 0, blue 0 and
			// alpha 128; each byte cast keeps the low eight bits of its shift.
			g.BeginGradientFill(gradientType, Array.ConvertAll(colors, c => new Color32((byte)(c >> 16), (byte)(c >> 8), (byte)c, (byte)(c >> 24))), ratios, box, matrix2D);
		}

		public override void EndFill(Graphics g)
		{
			g.EndFill();
		}
	}
}
