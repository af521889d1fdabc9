using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;


using System;
using System.ComponentModel;
using Ixtarex.Templates;

namespace Ixtarex.Engine.UI.Drawing.Fill
{
	public abstract class BitmapBasedFill : IGraphicsFill
	{
		internal Matrix matrix2D;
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
				matrix2D.tx = value.x;
				matrix2D.ty = value.y;
			}
		}

		/// <summary>
		/// Writes i and j without rebuilding. They are combined with rotation only when
		/// UpdateMatrix runs, for example when Rotation is set.
		/// </summary>
		public Vector2 Scale
		{
			set
			{
				matrix2D.i = value.x;
				matrix2D.j = value.y;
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
		/// Rebuilds the matrix from translation, scale and the stored rotation. The pivot is copied
		/// across so that rebuilding keeps it.
		/// </summary>
		internal void UpdateMatrix()
		{
			Vector2 pos = new Vector2(matrix2D.tx, matrix2D.ty);

			Vector2 pivot = matrix2D.pivot;
			Vector2 scale = new Vector2(matrix2D.i, matrix2D.j);

			matrix2D = new Matrix(scale, pos, rotation);
			matrix2D.pivot = pivot;
		}

		/// <summary>
		/// Fits the region size into the graphics viewport using scaleMode and the current scale.
		/// It then moves the result to viewport-local coordinates and puts the pivot at its centre.
		/// For example, a viewport at (100,50) and a fitted 40x20 rectangle at (120,60) give local
		/// (20,10) and pivot (40,20).
		/// </summary>
		public virtual void BeginFill(Graphics g)
		{
			Rectangle viewport = g.Viewport;
			Vector2 size = new Vector2((float)Region.width, (float)Region.height);

			ScaleMode.Apply(ref viewport, 0, size, scaleMode, matrix2D.i, matrix2D.j);

			viewport.x -= g.Viewport.x;
			viewport.y -= g.Viewport.y;

			matrix2D.pivot = new Vector2(viewport.x + viewport.width / 2.0f, viewport.y + viewport.height / 2.0f);
		}

		public virtual void EndFill(Graphics g)
		{

		}

		internal void FillChanged()
		{
			ChangeHandler?.Invoke(this, null);
		}
	}
}
