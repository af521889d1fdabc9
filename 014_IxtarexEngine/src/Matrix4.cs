using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A 4x4 matrix of floats, row by row (M11 M12 M13 M14, then M21 ...), as the native core
    /// hands it over. Points are row vectors: p' = p * M, so the translation is the fourth row.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct Matrix4 : IEquatable<Matrix4>
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public static readonly Matrix4 Identity = new Matrix4(
            1, 0, 0, 0,
            0, 1, 0, 0,
            0, 0, 1, 0,
            0, 0, 0, 1);
        public static readonly Matrix4 identity = Identity;

        public Matrix4(
            float m11, float m12, float m13, float m14,
            float m21, float m22, float m23, float m24,
            float m31, float m32, float m33, float m34,
            float m41, float m42, float m43, float m44)
        {
            M11 = m11; M12 = m12; M13 = m13; M14 = m14;
            M21 = m21; M22 = m22; M23 = m23; M24 = m24;
            M31 = m31; M32 = m32; M33 = m33; M34 = m34;
            M41 = m41; M42 = m42; M43 = m43; M44 = m44;
        }

        /// <summary>
        /// The element at row * 4 + column.
        /// </summary>
        public unsafe float this[int index]
        {
            get
            {
                if (index < 0 || index >= 16)
                    throw new ArgumentOutOfRangeException("index");
                fixed (float* m = &M11)
                    return m[index];
            }
            set
            {
                if (index < 0 || index >= 16)
                    throw new ArgumentOutOfRangeException("index");
                fixed (float* m = &M11)
                    m[index] = value;
            }
        }

        public float this[int row, int column]
        {
            get { return this[row * 4 + column]; }
            set { this[row * 4 + column] = value; }
        }

        /// <summary>
        /// The row vector v times this matrix.
        /// </summary>
        public Vector4 Transform(Vector4 v)
        {
            return new Vector4(
                v.X * M11 + v.Y * M21 + v.Z * M31 + v.W * M41,
                v.X * M12 + v.Y * M22 + v.Z * M32 + v.W * M42,
                v.X * M13 + v.Y * M23 + v.Z * M33 + v.W * M43,
                v.X * M14 + v.Y * M24 + v.Z * M34 + v.W * M44);
        }

        /// <summary>
        /// The point p (w = 1) times this matrix, divided by the resulting w.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector4 r = Transform(new Vector4(p, 1));
            return new Vector3(r.X / r.W, r.Y / r.W, r.Z / r.W);
        }

        /// <summary>
        /// a then b: a point times the product is the point times a, then times b.
        /// </summary>
        public static Matrix4 operator *(Matrix4 a, Matrix4 b)
        {
            Matrix4 result = new Matrix4();
            for (int row = 0; row < 4; row++)
                for (int column = 0; column < 4; column++)
                {
                    float sum = 0;
                    for (int k = 0; k < 4; k++)
                        sum += a[row, k] * b[k, column];
                    result[row, column] = sum;
                }
            return result;
        }

        public static Vector4 operator *(Vector4 v, Matrix4 m) { return m.Transform(v); }

        public static bool operator ==(Matrix4 a, Matrix4 b) { return a.Equals(b); }
        public static bool operator !=(Matrix4 a, Matrix4 b) { return !a.Equals(b); }

        public bool Equals(Matrix4 other)
        {
            for (int i = 0; i < 16; i++)
                if (this[i] != other[i])
                    return false;
            return true;
        }

        public override bool Equals(object obj) { return obj is Matrix4 && Equals((Matrix4)obj); }

        public override int GetHashCode()
        {
            HashCode hash = new HashCode();
            for (int i = 0; i < 16; i++)
                hash.Add(this[i]);
            return hash.ToHashCode();
        }
    }
}
