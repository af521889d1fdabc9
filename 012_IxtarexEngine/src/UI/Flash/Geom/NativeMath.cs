namespace Ixtarex.Engine.UI.Flash.Geom
{
	/// <summary>
	/// Matrix arithmetic on matrices given by address.
	/// </summary>
	public static unsafe class NativeMath
	{
		/// <summary>
		/// The product a × b of two row-major matrices: a point is moved by a first, then by b.
		/// </summary>
		public static Matrix Mul(Matrix* a, Matrix* b)
		{
			var result = new Matrix();
			float* x = (float*)a, y = (float*)b, r = (float*)&result;
			for (int row = 0; row < 4; row++)
				for (int col = 0; col < 4; col++)
				{
					float sum = 0;
					for (int k = 0; k < 4; k++)
						sum += x[row * 4 + k] * y[k * 4 + col];
					r[row * 4 + col] = sum;
				}
			return result;
		}
	}
}
