/*
 * Implements the mutable three-float vector that the geometry and quaternion types build on, with
 * axis constants, length queries, in-place normalization and clamping, and static products,
 * distance and interpolation. Normalize is the shared base: SetLength and ClampLength build on it
 * and the static Normalize runs it on a copy, so a zero vector stays zero through all of them. The
 * components sit at byte offsets 0, 4 and 8 in X, Y, Z order. ToString routes through the
 * IFormattable overload, so a numeric format applies to each component.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine {
    [StructLayout(LayoutKind.Explicit)]
    [System.Serializable]
    [FastAccess]
    public partial struct Vector3 : IFormattable, IEquatable<Vector3> {
        [FieldOffset(0)] public float X;
        [FieldOffset(sizeof(float) * 1)] public float Y;
        [FieldOffset(sizeof(float) * 2)] public float Z;

        public static readonly Vector3 Zero = new Vector3(0, 0, 0);
        public static readonly Vector3 One = new Vector3(1, 1, 1);
        public static readonly Vector3 Up = new Vector3(0, 1, 0);
        public static readonly Vector3 Down = new Vector3(0, -1, 0);
        public static readonly Vector3 Right = new Vector3(1, 0, 0);
        public static readonly Vector3 Left = new Vector3(-1, 0, 0);
        /// <summary>
        /// Front is +Z; Quaternion.LookRotation treats it as the unrotated viewing direction.
        /// </summary>
        public static readonly Vector3 Front = new Vector3(0, 0, 1);
        public static readonly Vector3 Back = new Vector3(0, 0, -1);
        /// <summary>
        /// NaN never compares equal, so check it with IsNaN or IsValid rather than ==.
        /// </summary>
        public static readonly Vector3 NaN = new Vector3(float.NaN, float.NaN, float.NaN);

        public Vector3Sizzle Sizzle { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3Sizzle { X = X, Y = Y, Z = Z }; } }
        public float Length { [MethodImpl(MethodImplOptions.NoInlining)] get { return (float)Math.Sqrt(LengthSq); } }
        public float LengthSq { [MethodImpl(MethodImplOptions.NoInlining)] get { return X * X + Y * Y + Z * Z; } }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3(Vector3 vector3) { X = vector3.X; Y = vector3.Y; Z = vector3.Z; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3(Vector2 vector2, float z = 0) { X = vector2.X; Y = vector2.Y; Z = z; }
        public bool IsZero
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Quaternion.LookRotation relies on this check to turn a direction it can't
                // normalize into Identity.
                return Length < 1e-9f;
            }
        }
        public bool IsUnit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // As in Vector2, the 1e-9f tolerance is below float spacing near 1, so this holds
                // only when Length is exactly 1.0f.
                return Math.Abs(Length - 1) < 1e-9f;
            }
        }

        public float this[int index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Indexes outside 0 to 2 match no case and change nothing; there is no getter.
                switch (index)
                {
                    case 0: X = value; break;
                    case 1: Y = value; break;
                    case 2: Z = value; break;
                }
            }
        }
        public bool IsNaN { [MethodImpl(MethodImplOptions.NoInlining)] get { return float.IsNaN(X) || float.IsNaN(Y) || float.IsNaN(Z); } }
        public bool IsInfinite { [MethodImpl(MethodImplOptions.NoInlining)] get { return float.IsInfinity(X) || float.IsInfinity(Y) || float.IsInfinity(Z); } }
        /// <summary>
        /// False as soon as any component is NaN or positive or negative infinity.
        /// </summary>
        public bool IsValid { [MethodImpl(MethodImplOptions.NoInlining)] get { return !IsNaN && !IsInfinite; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Normalize()
        {
            float length = Length;
            // A zero vector is left as it is instead of being divided by zero into NaN components.
            if (length > 0)
            {
                X /= length;
                Y /= length;
                Z /= length;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLength(float newLength)
        {
            // (0, 3, 4) with newLength 10 normalizes to (0, 0.6, 0.8) and becomes (0, 6, 8); a
            // zero vector stays zero.
            Normalize();
            X *= newLength;
            Y *= newLength;
            Z *= newLength;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClampLength(float maxLength)
        {
            // Compares squares to skip the square root: with maxLength 1, (0, 3, 4) has LengthSq
            // 25 > 1 and becomes (0, 0.6, 0.8).
            if (LengthSq > maxLength * maxLength)
                SetLength(maxLength);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClampLengthOne() { ClampLength(1); }

        /// <summary>
        /// Aliases declared after the constants they copy, so static initialization in declaration
        /// order gives them the finished values.
        /// </summary>
        public static readonly Vector3 zero = Zero;
        public static readonly Vector3 one = One;
        public static readonly Vector3 UnitX = Right;
        public static readonly Vector3 UnitY = Up;
        public static readonly Vector3 UnitZ = Front;
        public static readonly Vector3 Forward = Front;
        /// <summary>
        /// Half of One: the corner of a unit box centred on the origin.
        /// </summary>
        public static readonly Vector3 Half = new Vector3(0.5f, 0.5f, 0.5f);
        public static readonly Vector3 HalfUnitXYZ = Half;

        /// <summary>
        /// All three components set to the same value.
        /// </summary>
        public Vector3(float xyz) { X = xyz; Y = xyz; Z = xyz; }

        public float x { get { return X; } set { X = value; } }
        public float y { get { return Y; } set { Y = value; } }
        public float z { get { return Z; } set { Z = value; } }

        /// <summary>
        /// This vector with dy added to Y.
        /// </summary>
        public Vector3 AddY(float dy) { return new Vector3(X, Y + dy, Z); }

        /// <summary>
        /// This vector multiplied by scale component by component.
        /// </summary>
        public Vector3 Scaled(Vector3 scale) { return new Vector3(X * scale.X, Y * scale.Y, Z * scale.Z); }

        /// <summary>
        /// Changes the variable it is called on; called on a readonly field or on a value returned
        /// by a property, it only changes a copy.
        /// </summary>
        public void Set(Vector3 v) { X = v.X; Y = v.Y; Z = v.Z; }

        /// <summary>
        /// A copy with Z replaced.
        /// </summary>
        public Vector3 WithZ(float z) { return new Vector3(X, Y, z); }
        public void Get(out Vector3 v) { v = this; }

        public static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }

        /// <summary>
        /// Right-handed: Cross(Right, Up) is Front.
        /// </summary>
        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            // Not commutative: swapping a and b negates the result, and parallel inputs give a
            // zero vector; Quaternion's vector rotation is built from two of these.
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public static float Distance(Vector3 a, Vector3 b) { return (a - b).Length; }
        public static Vector3 Negate(Vector3 v) { return -v; }

        public static Vector3 Normalize(Vector3 v)
        {
            // v is a by-value parameter, so the caller's vector keeps its length.
            v.Normalize();
            return v;
        }

        /// <summary>
        /// From a at t = 0 to b at t = 1; t is clamped to [0, 1].
        /// </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Max(0, Math.Min(1, t));
            // Lerp((0,0,0), (10,0,20), 0.5) gives (5, 0, 10); a negative t is clamped to 0 and
            // gives a.
            return a + (b - a) * t;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3 operator -(Vector3 v) { return new Vector3(-v.X, -v.Y, -v.Z); }
        public static Vector3 operator *(Vector3 v, float factor) { return new Vector3(v.X * factor, v.Y * factor, v.Z * factor); }
        public static Vector3 operator *(float factor, Vector3 v) { return v * factor; }
        /// <summary>
        /// Dividing by 0 gives infinite or NaN components without an exception, as float division
        /// does.
        /// </summary>
        public static Vector3 operator /(Vector3 v, float divisor) { return new Vector3(v.X / divisor, v.Y / divisor, v.Z / divisor); }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.Equals(b); }
        public static bool operator !=(Vector3 a, Vector3 b) { return !a.Equals(b); }

        /// <summary>
        /// Exact comparison: 0 and −0 are equal, and a NaN component makes a vector unequal even to
        /// itself.
        /// </summary>
        public bool Equals(Vector3 other) { return X == other.X && Y == other.Y && Z == other.Z; }
        public override bool Equals(object obj) { return obj is Vector3 && Equals((Vector3)obj); }
        public override int GetHashCode() { return HashCode.Combine(X, Y, Z); }
        /// <summary>
        /// A null format and provider make each component use the general format and the current
        /// culture.
        /// </summary>
        public override string ToString() { return ToString(null, null); }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            // The provider goes both to each component's ToString and to string.Format, so number
            // formatting and the surrounding text follow one culture.
            return string.Format(formatProvider, "({0}, {1}, {2})", X.ToString(format, formatProvider), Y.ToString(format, formatProvider), Z.ToString(format, formatProvider));
        }
    };
}
