/*
 * Extension methods that build 4-row, 5-column colour matrices as flat arrays of 20 floats, row by
 * row with each row's offset last, and pass them to ApplyColorMatrixFilter. That helper makes sure
 * the clip's filters hold a ColorMatrixFilter and writes into the first one it finds. Desaturate
 * and SetSaturation take their channel weights from defaultLuma, which SetDefaultLuma switches
 * between the two fixed weight sets. ClearColorTransform removes the colour-matrix filters again
 * and resets the colour transform.
 */
using System;
using System.Data;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Stats;

namespace Ixtarex.Engine.UI.Flash.Filters
{
	public static class Colorize
	{
		static Colorize.Luma LumaCCIR601 = new Colorize.Luma { Red = 0.299f, Green = 0.587f, Blue = 0.114f }; // 0.299  0.587  0.114
		static Colorize.Luma LumaBT709 = new Colorize.Luma { Red = 0.2125f, Green = 0.7154f, Blue = 0.0721f }; // 0.2125  0.7154  0.0721

		struct Luma
		{
			float r, g, b;
			public float Red { get { return this.r; } set { this.r = value; } }
			public float Green { get { return this.g; } set { this.g = value; } }
			public float Blue { get { return this.b; } set { this.b = value; } }
		}

		static Colorize.Luma defaultLuma = Colorize.LumaBT709;

		public enum LumaRecommendation { CCIR601, BT709 }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetDefaultLuma(LumaRecommendation rec)
		{
			// Any value other than the two members leaves the current weights unchanged; the
			// starting set is BT709.
			switch (rec)
			{
				case LumaRecommendation.CCIR601: defaultLuma = Colorize.LumaCCIR601; break;
				case LumaRecommendation.BT709: defaultLuma = Colorize.LumaBT709; break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Tint(this DisplayObject clip, uint colorRGB, float amount = 1)
		{
			// Each channel keeps 1 - amount of itself plus amount of the tint: 0xFF8000 at amount
			// 0.25 scales every channel by 0.75 and adds 63.75, 32 and 0.
			float invAmount = 1 - amount;

			float[] matrix = new float[]
			{
				invAmount, 0, 0, 0, ((colorRGB >> 16)) * amount,
				0, invAmount, 0, 0, ((colorRGB >> 8) & 0xff) * amount,
				0, 0, invAmount, 0, ((colorRGB) & 0xff) * amount,
				0, 0, 0, 1, 0
			};

			ApplyColorMatrixFilter(clip, matrix);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Tint(this DisplayObject clip, Color32 color32)
		{
			// The colour's alpha sets the strength: an a of 128 gives about 0.502.
			float amount = color32.a / 255f;
			float invAmount = 1 - amount;

			float[] matrix = new float[]
			{
				invAmount, 0, 0, 0, color32.r * amount,
				0, invAmount, 0, 0, color32.g * amount,
				0, 0, invAmount, 0, color32.b * amount,
				0, 0, 0, 1, 0
			};

			ApplyColorMatrixFilter(clip, matrix);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ClearColorTransform(this DisplayObject clip)
		{
			if (clip != null)
			{
				// Removes every colour-matrix filter and keeps the rest; a null filter list stays
				// null.
				clip.filters = clip.filters?.Where((Filter it) => it.ID != Filter.FilterID.ColorMatrix).ToArray();
				clip.ColorTransform = ColorTransform.Default;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Desaturate(this DisplayObject clip, float r = float.NaN, float g = float.NaN, float b = float.NaN)
		{
			// NaN marks a weight that was not given, and it falls back to defaultLuma; each output
			// channel then becomes the same weighted sum of red, green and blue.
			if (float.IsNaN(r)) r = defaultLuma.Red;
			if (float.IsNaN(g)) g = defaultLuma.Green;
			if (float.IsNaN(b)) b = defaultLuma.Blue;

			float[] matrix = new float[]
			{
				r, g, b, 0, 0,
				r, g, b, 0, 0,
				r, g, b, 0, 0,
				0, 0, 0, 1, 0,
			};
			ApplyColorMatrixFilter(clip, matrix);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetSaturation(this DisplayObject clip, float value)
		{
			float r = defaultLuma.Red, g = defaultLuma.Green, b = defaultLuma.Blue;

			// A value of 1 gives the identity and 0 gives full desaturation; at 0.5 with BT709
			// weights the red row is 0.60625, 0.3577, 0.03605.
			float v0 = (1 - value) * r, v1 = (1 - value) * g, v2 = (1 - value) * b;
			float[] matrix = new float[]
			{
				v0 + value, v1, v2, 0, 0,
				v0, v1 + value, v2, 0, 0,
				v0, v1, v2 + value, 0, 0,
				  0,  0,  0,   1, 0,
			};
			ApplyColorMatrixFilter(clip, matrix);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static void ApplyColorMatrixFilter(DisplayObject clip, float[] matrix)
		{
			// Adds a ColorMatrixFilter only when none is present, so repeated calls reuse the same
			// filter instead of stacking new ones.
			if (clip.filters == null) clip.filters = new Filter[] { new ColorMatrixFilter() };
			else if (!clip.filters.Any((Filter it) => it.ID == Filter.FilterID.ColorMatrix))
				clip.filters = clip.filters.AddFilter(new ColorMatrixFilter());

			ColorMatrixFilter filter = clip.filters.OfType<ColorMatrixFilter>().First();
			// Elements 4, 9, 14 and 19 are the row offsets and go in through Matrix4, then the 3x3
			// RGB block goes in through Matrix; element 18 and the alpha weights are not used.
			filter.Matrix4 = new Vector4(matrix[4],matrix[9],matrix[14],matrix[19]);
			filter.Matrix = new Matrix(matrix[0],matrix[ 1], matrix[2], matrix[5], matrix[6], matrix[7], matrix[10], matrix[11], matrix[12]);
		}

		#region Legacy

		[Obsolete("Use Tint(DisplayObject target, uint colorRGB, float amount) with a 0-to-1 float value for the strength")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Tint(DisplayObject target, uint color, int strength = 50)
		{
			// Maps the old 0-to-100 strength onto the 0-to-1 amount, so 50 becomes 0.5.
			target.Tint(color, strength / 100.0f);
		}
		
		#endregion
	}
}
