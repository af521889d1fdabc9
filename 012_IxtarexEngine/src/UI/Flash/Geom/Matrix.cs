using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Flash.Geom
{
	/// <summary>
	/// 16-float matrix used in 3D or 4D matrix operations.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[FastAccess]
	public unsafe partial struct Matrix : IFastAccess
	{
		/// <summary>
		/// Explicit offsets lay out 16 contiguous floats row by row, 64 bytes in all. Index row * 4
		/// + col therefore matches memory order.
		/// </summary>
		[FieldOffset(0)]
		public float M11;
		[FieldOffset(4)]
		public float M12;
		[FieldOffset(8)]
		public float M13;
		[FieldOffset(12)]
		public float M14;

		[FieldOffset(16)]
		public float M21;
		[FieldOffset(20)]
		public float M22;
		[FieldOffset(24)]
		public float M23;
		[FieldOffset(28)]
		public float M24;

		[FieldOffset(32)]
		public float M31;
		[FieldOffset(36)]
		public float M32;
		[FieldOffset(40)]
		public float M33;
		[FieldOffset(44)]
		public float M34;

		[FieldOffset(48)]
		public float M41;
		[FieldOffset(52)]
		public float M42;
		[FieldOffset(56)]
		public float M43;
		[FieldOffset(60)]
		public float M44;

		/// <summary>
		/// Creates a 4x4 matrix from the specified elements.
		/// </summary>
		public Matrix(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24, float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
		{
			this.M11 = m11; this.M12 = m12; this.M13 = m13; this.M14 = m14;
			this.M21 = m21; this.M22 = m22; this.M23 = m23; this.M24 = m24;
			this.M31 = m31; this.M32 = m32; this.M33 = m33; this.M34 = m34;
			this.M41 = m41; this.M42 = m42; this.M43 = m43; this.M44 = m44;
		}

		[Obsolete("Use Matrix.ScaleRotationTranslationMatrix")]
		public Matrix(Vector3 s, Vector3 r, Vector3 t) : this()
		{
			// this() zero-fills the struct before Copy, as definite assignment requires.
			Copy(Matrix.ScaleRotationTranslationMatrix(s, r, t));
		}

		public float this[int row, int col]
		{
			set
			{
				// For example, [2, 3] gives index 11, which is M34. A column above 3 spills into
				// the next row, so [0, 5] writes M22. Indices outside 0 to 15 are ignored.
				SetIndex(ref this, row * 4 + col, value);
			}
		}

		private static void SetIndex(ref Matrix m, int index, float value)
		{
			switch (index)
			{
				case 0: m.M11 = value; break;
				case 1: m.M12 = value; break;
				case 2: m.M13 = value; break;
				case 3: m.M14 = value; break;

				case 4: m.M21 = value; break;
				case 5: m.M22 = value; break;
				case 6: m.M23 = value; break;
				case 7: m.M24 = value; break;

				case 8:  m.M31 = value; break;
				case 9:  m.M32 = value; break;
				case 10: m.M33 = value; break;
				case 11: m.M34 = value; break;

				case 12: m.M41 = value; break;
				case 13: m.M42 = value; break;
				case 14: m.M43 = value; break;
				case 15: m.M44 = value; break;
			}
		}

		public Matrix(float[] data) : this()
		{
			// At most 16 values are copied. A shorter array leaves the rest at zero. A null array
			// throws on data.Length.
			for (int i = 0; i < data.Length && i < 16; ++i)
				SetIndex(ref this, i, data[i]);
		}

        public static readonly Matrix Identity = new Matrix(
            1, 0, 0, 0,
            0, 1, 0, 0,
            0, 0, 1, 0,
            0, 0, 0, 1
        );

		public void ToParams(out Vector3 S, out Vector3 R, out Vector3 T)
		{
			// rudimentar support for scale rotation and translation
			S = this.Scale;
			T = this.Translation;
			R = this.Rotation;
		}

		/// <summary>
		/// The Flash names of the translation, which stands in the fourth row.
		/// </summary>
		public float tx { get { return M41; } }

		public float ty { get { return M42; } }

		public Vector3 Translation { get { return new Vector3(M41, M42, M43); } }

		/// <summary>
		/// The lengths of the first three rows.
		/// </summary>
		public Vector3 Scale
		{
			get
			{
				return new Vector3(
					(float)System.Math.Sqrt(M11 * M11 + M12 * M12 + M13 * M13),
					(float)System.Math.Sqrt(M21 * M21 + M22 * M22 + M23 * M23),
					(float)System.Math.Sqrt(M31 * M31 + M32 * M32 + M33 * M33));
			}
		}

		/// <summary>
		/// The rotation about X, then Y, then Z, in radians, that ScaleRotationTranslationMatrix
		/// builds.
		/// </summary>
		public Vector3 Rotation
		{
			get
			{
				var s = Scale;
				float r01 = s.X != 0 ? M12 / s.X : 0, r00 = s.X != 0 ? M11 / s.X : 1, r02 = s.X != 0 ? M13 / s.X : 0;
				float r12 = s.Y != 0 ? M23 / s.Y : 0, r22 = s.Z != 0 ? M33 / s.Z : 1;
				return new Vector3(
					(float)System.Math.Atan2(r12, r22),
					(float)System.Math.Asin(System.Math.Max(-1f, System.Math.Min(1f, -r02))),
					(float)System.Math.Atan2(r01, r00));
			}
		}

		public void Copy(Matrix m)
		{
			this = m;
		}

		/// <summary>
		/// Scales, then rotates about X, Y and Z (radians), then translates, for row vectors.
		/// </summary>
		public static Matrix ScaleRotationTranslationMatrix(Vector3 s, Vector3 r, Vector3 t)
		{
			float cx = (float)System.Math.Cos(r.X), sx = (float)System.Math.Sin(r.X);
			float cy = (float)System.Math.Cos(r.Y), sy = (float)System.Math.Sin(r.Y);
			float cz = (float)System.Math.Cos(r.Z), sz = (float)System.Math.Sin(r.Z);
			return new Matrix(
				s.X * cy * cz, s.X * cy * sz, -s.X * sy, 0,
				s.Y * (sx * sy * cz - cx * sz), s.Y * (sx * sy * sz + cx * cz), s.Y * sx * cy, 0,
				s.Z * (cx * sy * cz + sx * sz), s.Z * (cx * sy * sz - sx * cz), s.Z * cx * cy, 0,
				t.X, t.Y, t.Z, 1);
		}

        void IFastAccess.SetFastValue(int token, int level, object value) { }
    
		/// <summary>
		/// Puts the 2D transform (a, b, c, d, tx, ty) before this one: a point is moved by it
		/// first, then by this matrix.
		/// </summary>
		public void Prepend(float a, float b, float c, float d, float tx, float ty)
		{
			float m11 = a * M11 + b * M21, m12 = a * M12 + b * M22;
			float m21 = c * M11 + d * M21, m22 = c * M12 + d * M22;
			M41 = tx * M11 + ty * M21 + M41;
			M42 = tx * M12 + ty * M22 + M42;
			M11 = m11; M12 = m12; M21 = m21; M22 = m22;
		}

		/// <summary>
		/// The matrix as the native math takes it: an XNA matrix, whose sixteen row-major floats
		/// this one already is.
		/// </summary>
		public static Matrix FromXnaMatrix(Matrix matrix)
		{
			return matrix;
		}

		/// <summary>
		/// The matrix itself, to be written in place.
		/// </summary>
		[UnscopedRef]
		public ref Matrix Object()
		{
			return ref this;
		}
}
}
