/*
 * Holds four floats laid out in X, Y, Z, W order, the form Matrix4 uses for its row-vector
 * transforms, and gives them component-wise arithmetic, indexed access, length and exact equality.
 * Matrix4.TransformPoint builds one from a Vector3 with W = 1 so that the matrix's fourth row adds
 * its translation.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Four packed floats: a homogeneous point or direction, or four shader constants.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector4 : IEquatable<Vector4>
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public static readonly Vector4 Zero = new Vector4(0, 0, 0, 0);
        public static readonly Vector4 zero = Zero;

        public Vector4(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        /// <summary>
        /// W chooses the meaning: 1 makes a point that translation moves, 0 a direction that it
        /// leaves alone, since W multiplies the matrix's fourth row.
        /// </summary>
        public Vector4(Vector3 xyz, float w)
        {
            X = xyz.X;
            Y = xyz.Y;
            Z = xyz.Z;
            W = w;
        }

        /// <summary>
        /// Four consecutive values of an array, from the given index on.
        /// </summary>
        public Vector4(float[] values, int index = 0)
        {
            // Reads values[index] through values[index + 3], so the array must hold at least index
            // + 4 items or the array access throws; with index 4, an eight-float array gives its
            // second group of four.
            X = values[index];
            Y = values[index + 1];
            Z = values[index + 2];
            W = values[index + 3];
        }

        public float x { get { return X; } set { X = value; } }
        public float y { get { return Y; } set { Y = value; } }
        public float z { get { return Z; } set { Z = value; } }
        public float w { get { return W; } set { W = value; } }

        /// <summary>
        /// X, Y, Z, W by index 0 to 3.
        /// </summary>
        public float this[int index]
        {
            get
            {
                // Numbering follows field order, so it matches the sequential layout: index 2 is
                // Z.
                switch (index)
                {
                    case 0: return X;
                    case 1: return Y;
                    case 2: return Z;
                    case 3: return W;
                    default: throw new ArgumentOutOfRangeException("index");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: X = value; break;
                    case 1: Y = value; break;
                    case 2: Z = value; break;
                    case 3: W = value; break;
                    default: throw new ArgumentOutOfRangeException("index");
                }
            }
        }

        /// <summary>
        /// Counts W too, so this is the length of the homogeneous vector, not of the 3D point: (1,
        /// 2, 2, 0) gives 9 here and 3 for Length, while (1, 2, 2, 1) gives 10.
        /// </summary>
        public float LengthSq { get { return X * X + Y * Y + Z * Z + W * W; } }
        public float Length { get { return (float)Math.Sqrt(LengthSq); } }

        public static Vector4 operator +(Vector4 a, Vector4 b) { return new Vector4(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W); }
        public static Vector4 operator -(Vector4 a, Vector4 b) { return new Vector4(a.X - b.X, a.Y - b.Y, a.Z - b.Z, a.W - b.W); }
        public static Vector4 operator -(Vector4 a) { return new Vector4(-a.X, -a.Y, -a.Z, -a.W); }
        public static Vector4 operator *(Vector4 a, float factor) { return new Vector4(a.X * factor, a.Y * factor, a.Z * factor, a.W * factor); }
        public static Vector4 operator *(float factor, Vector4 a) { return a * factor; }

        public static bool operator ==(Vector4 a, Vector4 b) { return a.Equals(b); }
        public static bool operator !=(Vector4 a, Vector4 b) { return !a.Equals(b); }

        /// <summary>
        /// Compares components exactly, with no tolerance, and a component that is NaN makes the
        /// vector unequal even to itself.
        /// </summary>
        public bool Equals(Vector4 other) { return X == other.X && Y == other.Y && Z == other.Z && W == other.W; }
        public override bool Equals(object obj) { return obj is Vector4 && Equals((Vector4)obj); }
        public override int GetHashCode() { return HashCode.Combine(X, Y, Z, W); }
        public override string ToString() { return string.Format("({0}, {1}, {2}, {3})", X, Y, Z, W); }
    }
}
