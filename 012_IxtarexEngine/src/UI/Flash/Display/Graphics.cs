/*
 * Wraps a NativeGraphics object that draws vector shapes for a display object. Fills and line
 * styles are set first, then paths are built from moveTo and lineTo calls. Ellipses, circles and
 * rounded rectangles are turned into line segments here before being passed on. The owner is held
 * weakly so this object does not keep it alive, and NotifyBoundChanged reaches it only while it
 * still exists. Most drawing methods use graphics without a null check, so they must not be called
 * after Dispose.
 */
using Ixtarex.Engine.UI.Flash.Geom;
using Newtonsoft.Json;
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// Lets property grids expand this object to show its members.
	/// </summary>
	[global::System.ComponentModel.TypeConverter(typeof(global::System.ComponentModel.ExpandableObjectConverter))]
	public class Graphics : NativeObject
	{
		NativeGraphics graphics = null;
		WeakReference<DisplayObject> owner = null;
		Rectangle bounds = new Rectangle();

		#region Properties

		public Rectangle LocalBounds
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (graphics != null)
				{
					// Converts the native min and max corners to x, y, width and height: min (2,
					// 3) and max (12, 8) give (2, 3, 10, 5).
					return new Rectangle(graphics.boundsMin.x, graphics.boundsMin.y, graphics.boundsMax.x - graphics.boundsMin.x, graphics.boundsMax.y - graphics.boundsMin.y);
				}

				return Rectangle.Empty;
			}
		}
		#endregion

		#region Public functions

		public override void Dispose()
		{
			if (graphics != null)
			{
				graphics.Dispose();
				// Nulling the reference makes a second Dispose skip the native release.
				graphics = null;
			}

			base.Dispose();
		}

		public void BeginFill(Color32 color)
		{
			BeginGradientFill(GradientType.FILL_STYLE_SOLID, new Color32[] { color }, null, Matrix.Identity);
		}

		public void BeginFill(uint rgb)
		{
			// rgb is 0xRRGGBB, drawn opaque.
			Color32 color = new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb);
			BeginGradientFill(GradientType.FILL_STYLE_SOLID, new Color32[] { color }, null, Matrix.Identity);
		}

		public void BeginBitmapFill(BitmapData data, Matrix matrix2d, bool repeat = false)
		{
			if (data != null)
			{
				// The using disposes what MarshalObjToPointer returns once beginBitmapFill has
				// returned.
				using (MarshalingUtils.MarshalObjToPointer(matrix2d, out var matrix4))
					graphics.beginBitmapFill(data.BitmapInfoHandle, matrix4, repeat);
			}
		}

		public void BeginBitmapFill(BitmapData data, Rectangle bounds, bool repeat = false)
		{
			if (data != null)
			{
				// The bitmap is stretched over the bounds.
				var matrix2d = Matrix.ScaleRotationTranslationMatrix(new Vector3(data.Width != 0 ? bounds.width / data.Width : 1, data.Height != 0 ? bounds.height / data.Height : 1, 1), new Vector3(0, 0, 0), new Vector3(bounds.x, bounds.y, 0));
				BeginBitmapFill(data, matrix2d, repeat);
			}
		}

		public void BeginGradientFill(GradientType gradientType, Color32[] colors, float[] ratios, Rectangle bounds, Matrix? matrix2d = null)
		{
			// A null matrix becomes Matrix.Identity.
			BeginGradientFill(gradientType, colors, ratios, matrix2d ?? Matrix.Identity);
		}

		public void EndFill()
		{
			// Ending a fill is done by moving the pen to the origin.
			graphics.moveTo(0, 0);
		}

		public void LineStyle(Color32 color, float thickness = 1.0f)
		{
			graphics.lineStyle(color, thickness);
		}

		public void LineStyle(uint rgb = 0, float thickness = 1f)
		{
			// rgb is 0xRRGGBB, drawn opaque.
			Color32 color = new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb);
			graphics.lineStyle(color, thickness);
		}

		public void MoveTo(float x, float y)
		{
			graphics.moveTo(x, y);
		}

		public void LineTo(float x, float y)
		{
			graphics.lineTo(x, y);
		}

		public void DrawEllipse(float x, float y, float width, float height)
		{
			float startAngle = 0f;
			// Runs a full 360 degrees; the final segment in DrawEllipseRegion closes the outline.
			float endAngle = 360f;
			bool moveTo = true;
			DrawEllipseRegion(x, y, width, height, startAngle, endAngle, moveTo);
		}

		public void DrawEllipse(Rectangle rect)
		{
			DrawEllipse(rect.x, rect.y, rect.width, rect.height);
		}

		/// <summary>
		/// Angles run from startAngleDeg to endAngleDeg around the centre of the given box, with x
		/// from cosine and y from sine. With moveTo false the arc continues the current path, which
		/// DrawRoundRect relies on. For 90 to 180 the loop emits 100 through 170, then the final
		/// vertex lands exactly on 180; a 45-degree span ends 10, 20, 30, 40, 45.
		/// </summary>
		void DrawEllipseRegion(float x, float y, float width, float height, float startAngleDeg, float endAngleDeg, bool moveTo)
		{
			// Draws one vertex every 10 degrees. For 0 to 360 that gives vertices at 10 through
			// 350, then a last one at exactly 360.
			float angStep = 10f;

			// convert angles to rad
			float startAngle = Mathf.Deg2Rad(startAngleDeg);
			float endAngle = Mathf.Deg2Rad(endAngleDeg);

			// get center
			float cx = (x + width * 0.5f);
			float cy = (y + height * 0.5f);

			// get x and y radius
			float xr = width * 0.5f;
			float yr = height * 0.5f;

			// set first pos
			if (moveTo)
			{
				float startX = Mathf.Cos(startAngle) * xr;
				float startY = Mathf.Sin(startAngle) * yr;
				graphics.moveTo(cx + startX, cy + startY);
			}

			// draw arc
			float curAng = angStep;
			while (curAng < endAngleDeg - startAngleDeg)
			{
				// next position in rads
				float curAngRad = Mathf.Deg2Rad(curAng);

				// get position
				float curX = Mathf.Cos(startAngle + curAngRad) * xr;
				float curY = Mathf.Sin(startAngle + curAngRad) * yr;

				// set vert
				graphics.lineTo(cx + curX, cy + curY);

				curAng += angStep;
			}

			// draw rest of arc
			if (curAng < endAngleDeg + 360f)
			{
				// next position in rads
				float curAngRad = endAngle - startAngle;

				// get position
				float curX = Mathf.Cos(startAngle + curAngRad) * xr;
				float curY = Mathf.Sin(startAngle + curAngRad) * yr;

				// set vert
				graphics.lineTo(cx + curX, cy + curY);
			}
		}

		/// <summary>
		/// Moves to the corner, calls the native DrawRect, then also traces the four edges back to
		/// the start.
		/// </summary>
		public void DrawRect(float x0, float y0, float width, float height)
		{
			float x1 = x0 + width;
			float y1 = y0 + height;
			graphics.moveTo(x0, y0);
			graphics.DrawRect(x0, y0, width, height);
			graphics.lineTo(x1, y0);
			graphics.lineTo(x1, y1);
			graphics.lineTo(x0, y1);
			graphics.lineTo(x0, y0);
		}

		public void DrawRect(Rectangle rect)
		{
			DrawRect(rect.x, rect.y, rect.width, rect.height);
		}

		/// <summary>
		/// An ellipseHeight of -1 means circular corners. Each corner arc is drawn in a box twice
		/// the corner size, so ellipseWidth and ellipseHeight act as radii. Four arcs are joined by
		/// straight edges; only the first starts a new path, and the last repeats the first to
		/// close the outline.
		/// </summary>
		public void DrawRoundRect(float x, float y, float width, float height, float ellipseWidth, float ellipseHeight = -1.0f)
		{
			if (ellipseHeight == -1)
			{
				ellipseHeight = ellipseWidth;
			}
			float x0 = x;
			float y0 = y;
			float x1 = x0 + width;
			float y1 = y0 + height;

			DrawEllipseRegion(x0, y0, ellipseWidth * 2, ellipseHeight * 2, 90f, 180f, true);
			graphics.lineTo(x1 - ellipseWidth, y0);
			DrawEllipseRegion(x1 - ellipseWidth * 2, y0, ellipseWidth * 2, ellipseHeight * 2, 0, 90f, false);
			graphics.lineTo(x1, y1 - ellipseHeight);
			DrawEllipseRegion(x1 - ellipseWidth * 2, y1 - ellipseHeight * 2, ellipseWidth * 2, ellipseHeight * 2, 270f, 360f, false);
			graphics.lineTo(x0 + ellipseWidth, y1);
			DrawEllipseRegion(x0, y1 - ellipseHeight * 2, ellipseWidth * 2, ellipseHeight * 2, 180f, 270f, false);
			graphics.lineTo(x0, y0 + ellipseHeight);
			DrawEllipseRegion(x0, y0, ellipseWidth * 2, ellipseHeight * 2, 90f, 180f, false);
		}

		public void DrawRoundRect(Rectangle rect, float ellipseWidth, float ellipseHeight = -1.0f)
		{
			DrawRoundRect(rect.x, rect.y, rect.width, rect.height, ellipseWidth, ellipseHeight);
		}

		public void DrawCircle(float cx, float cy, float radius)
		{
			// Passes the circle's bounding box: centre (50, 50) with radius 10 gives
			// DrawEllipse(40, 40, 20, 20).
			DrawEllipse(cx - radius, cy - radius, radius * 2, radius * 2);
		}

		public void Clear()
		{
			graphics.clear();
		}

		public bool EnableAntiAliasing
		{
			set { graphics.enableAntiAliasing(value); }
		}

		#endregion

		#region Internal functions
		internal Graphics(DisplayObject owner)
		{
			// The native object exists from construction, so drawing works before
			// ConstructRenderHandle.
			this.graphics = new NativeGraphics();
			this.owner = new WeakReference<DisplayObject>(owner);
		}

		/// <summary>
		/// The handle FlashEngine keeps for this object is its native graphics' handle.
		/// </summary>
		internal void ConstructRenderHandle()
		{
			Self = ((INativeReference)graphics).Self;
		}

		internal void DoDisplay(IntPtr renderHandler, DisplayParams displayParams)
		{
			graphics.DoDisplay(renderHandler, displayParams);
		}

		internal void NotifyBoundChanged()
		{
			DisplayObject localOwner = null;
			// Once the owner has been collected, TryGetTarget fails and nothing is notified.
			if (this.owner != null && this.owner.TryGetTarget(out localOwner) && localOwner != null)
			{
				localOwner.NotifyParentBoundChanged();
			}
		}
		#endregion

		#region Private functions
		/// <summary>
		/// For a solid fill, colors must hold at least one entry. The early return for one colour
		/// also keeps the ratio loop from dividing by zero. Three colours with no ratios give 0,
		/// 0.5 and 1.
		/// </summary>
		private void BeginGradientFill(GradientType gradientType, Color32[] colors, float[] ratios, Matrix matrix2d)
		{
			// One colour is a solid fill; more are a gradient that the native graphics draws,
			// linear or radial, at evenly spread ratios when none are given.
			if (gradientType == GradientType.FILL_STYLE_SOLID || colors.Length == 1)
			{
				graphics.beginFill(colors[0]);
				return;
			}

			if (ratios == null)
			{
				ratios = new float[colors.Length];
				for (int i = 0; i < ratios.Length; i++)
					ratios[i] = (float)i / (ratios.Length - 1);
			}

			unsafe
			{
				// Pinning keeps the arrays from moving while native code reads them. Only the
				// shorter of the two lengths is passed, so extra colours or ratios are ignored.
				// Any gradient type other than radial is drawn as linear.
				fixed (Color32* c = colors)
				fixed (float* r = ratios)
				using (MarshalingUtils.MarshalObjToPointer(matrix2d, out var matrix4))
				{
					graphics.beginGradientFill(gradientType == GradientType.FILL_STYLE_RADIAL ? NativeGraphics.GradientType.Radial : NativeGraphics.GradientType.Linear, (IntPtr)c, (IntPtr)r, Math.Min(colors.Length, ratios.Length), matrix4);
				}
			}
		}
		#endregion
	}
}
