/*
 * Colour-matrix filter built around a single Matrix, which can be set whole or through Matrix4,
 * with a shared GrayScale instance.
 */
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Flash.Filters
{
	public class ColorMatrixFilter : Filter
	{
		Matrix m_Matrix;

		public override FilterID ID
		{
			get { return FilterID.ColorMatrix; }
		}

		public Matrix Matrix
		{
			set { m_Matrix = value; }
		}

		public Vector4 Matrix4
		{
			set
			{
				// Rebuilds the matrix with only its a, b, c and d entries on the diagonal and the
				// four offsets in the fifth column; every other entry is dropped.
				m_Matrix = new Matrix(
					m_Matrix.a , 0,0,0,   value.x,
					0,m_Matrix.b,0,0,	value.y,
					0,0,m_Matrix.c,0,	value.z,
					0,0,0,m_Matrix.d,	value.w
				);
			}
		}

		public ColorMatrixFilter(Matrix? matrix = null, Vector4? offset = null)
		{
			// The fifth value is 1 when an offset is given and 0 when it is not, and a missing
			// offset leaves all four offsets at zero.
			float v = offset == null ? 0 : 1;
			Vector4 o = offset ?? Vector4.zero;
			this.Matrix = new Matrix(matrix ?? Matrix.identity,new float[] { o.x,o.y,o.z,o.w,v }) ;
		}

		internal ColorMatrixFilter(FilterData data)
		{
			if (data.dataType == FilterID.ColorMatrix)
			this.Matrix = new Matrix(data.float_0, data.float_1, data.float_2, data.float_3, data.float_4, data.float_5, data.float_6, data.float_7, data.float_8);
		}

		static Matrix grayScaleMatrix = new Matrix(0.994f, 0, 0, 0, 0, 0, 0.994f, 0, 0, 0, 0, 0, 0.994f);

		public static ColorMatrixFilter GrayScale { get; private set; }

		/// <summary>
		/// Static field initializers run before this body, so grayScaleMatrix is already set when
		/// GrayScale is built.
		/// </summary>
		static ColorMatrixFilter()
		{
			GrayScale = new ColorMatrixFilter(grayScaleMatrix);
		}
	}
}
