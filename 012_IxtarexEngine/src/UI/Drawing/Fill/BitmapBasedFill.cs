using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;


using System;
using System.ComponentModel;
using Ixtarex.Templates;

namespace Ixtarex.Engine.UI.Drawing.Fill
{
	using Graphics = Ixtarex.Engine.UI.Flash.Display.Graphics;

	public abstract class BitmapBasedFill : IGraphicsFill
	{
		internal Matrix matrix2D = Matrix.Identity;
		private Vector2 scale = new Vector2(1f, 1f);
		private Vector2 pivot;
		private ScaleMode scaleMode;
		private Rectangle region;

		internal float rotation;

		private EventHandler ChangeHandler;

		[Browsable(false), TemplateIgnore(true)]
		public Matrix Matrix2D
		{
			set
			{
				matrix2D = value;
			}
		}

		/// <summary>
		/// Writes the translation straight into the matrix without rebuilding it.
		/// </summary>
		public Vector2 Translation
		{
			set
			{
				matrix2D.M41 = value.x;
				matrix2D.M42 = value.y;
			}
		}

		/// <summary>
		/// Keeps the scale without rebuilding. It is combined with rotation only when
		/// UpdateMatrix runs, for example when Rotation is set.
		/// </summary>
		public Vector2 Scale
		{
			set
			{
				scale = value;
			}
		}

		public float Rotation
		{
			set
			{
				rotation = value;
				UpdateMatrix();
			}
		}

		public ScaleMode ScaleMode
		{
			set
			{
				scaleMode = value;
			}
		}

		internal Rectangle Region
		{
			get
			{
				return region;
			}
		}

		internal void SetRegion(Rectangle value)
		{
			region = value;
		}

		public event EventHandler Change
		{
			add
			{
				ChangeHandler += value;
			}
			remove
			{
				ChangeHandler -= value;
			}
		}

		public BitmapBasedFill()
		{ }

		/// <summary>
		/// Rebuilds the matrix from translation, scale and the stored rotation (about Z). The pivot
		/// is kept beside the matrix, so rebuilding keeps it.
		/// </summary>
		internal void UpdateMatrix()
		{
			Vector2 pos = new Vector2(matrix2D.tx, matrix2D.ty);

			matrix2D = Matrix.ScaleRotationTranslationMatrix(new Vector3(scale.x, scale.y, 1f), new Vector3(0f, 0f, rotation), new Vector3(pos.x, pos.y, 0f));
		}

		/// <summary>
		/// Fits the region size into the graphics viewport (the bounds of what it has drawn) using
		/// scaleMode and the current scale. It then moves the result to viewport-local coordinates
		/// and puts the pivot at its centre.
		/// For example, a viewport at (100,50) and a fitted 40x20 rectangle at (120,60) give local
		/// (20,10) and pivot (40,20).
		/// </summary>
		public virtual void BeginFill(Graphics g)
		{
			Rectangle bounds = g.LocalBounds;
			Rectangle viewport = bounds;
			Vector2 size = new Vector2(Region.width, Region.height);

			Fit(ref viewport, size, scaleMode, scale.x, scale.y);

			viewport.x -= bounds.x;
			viewport.y -= bounds.y;

			pivot = new Vector2(viewport.x + viewport.width / 2.0f, viewport.y + viewport.height / 2.0f);
		}

		public virtual void EndFill(Graphics g)
		{

		}

		internal void FillChanged()
		{
			ChangeHandler?.Invoke(this, null);
		}

		/// <summary>
		/// Sizes and centres the rectangle for a content of the given size scaled by scaleX and
		/// scaleY: ExactFit keeps the rectangle, FitToAspect scales the content to fit inside it,
		/// CropToAspect to cover it, each keeping the content's aspect.
		/// </summary>
		private static void Fit(ref Rectangle viewport, Vector2 size, ScaleMode scaleMode, float scaleX, float scaleY)
		{
			float width = size.x * scaleX;
			float height = size.y * scaleY;
			if (scaleMode == ScaleMode.ExactFit || width <= 0f || height <= 0f)
				return;

			float fitX = viewport.width / width;
			float fitY = viewport.height / height;
			float factor = scaleMode == ScaleMode.FitToAspect ? Math.Min(fitX, fitY) : Math.Max(fitX, fitY);

			float fittedWidth = width * factor;
			float fittedHeight = height * factor;
			viewport = new Rectangle(viewport.x + (viewport.width - fittedWidth) / 2f, viewport.y + (viewport.height - fittedHeight) / 2f, fittedWidth, fittedHeight);
		}
	}
}
