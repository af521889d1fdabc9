/*
 * Implements a mutable two-float vector with named constants, length queries, in-place
 * normalization and length limits, plus static helpers for interpolation, dot product, distance
 * and segment intersection. The in-place methods chain: ClampLength calls SetLength, which calls
 * Normalize, so all three share Normalize's rule that a zero vector is left unchanged. X and Y sit
 * at byte offsets 0 and 4, an eight-byte layout with X first.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    [StructLayout(LayoutKind.Explicit)]
    [FastAccess]
    public partial struct Vector2 : IEquatable<Vector2> {
        [FieldOffset(0)] public float X;
        [FieldOffset(sizeof(float) * 1)] public float Y;

        public static readonly Vector2 Zero = new Vector2(0, 0);
        public static readonly Vector2 One = new Vector2(1, 1);
        public static readonly Vector2 Up = new Vector2(0, 1);
        public static readonly Vector2 Down = new Vector2(0, -1);
        public static readonly Vector2 Right = new Vector2(1, 0);
        public static readonly Vector2 Left = new Vector2(-1, 0);
        /// <summary>
        /// Returned by Intersection when there is no crossing point; NaN compares unequal to
        /// everything, itself included, so test the result with IsNaN, not ==.
        /// </summary>
        public static readonly Vector2 NaN = new Vector2(float.NaN, float.NaN);

        public Vector2Sizzle Sizzle { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector2Sizzle { X = X, Y = Y }; } }
        public float Length { [MethodImpl(MethodImplOptions.NoInlining)] get { return (float)Math.Sqrt(LengthSq); } }
        public float LengthSq { [MethodImpl(MethodImplOptions.NoInlining)] get { return X * X + Y * Y; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector2(float x, float y) { X = x; Y = y; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector2(Vector3 v) { X = v.X; Y = v.Y; }

        public bool IsZero
        {
            // The 1e-9f threshold here and in IsUnit is far below float spacing near 1 (about
            // 6e-8), so IsUnit holds only when Length comes out as exactly 1.0f.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Length < 1e-9f; }
        }

        public bool IsUnit { [MethodImpl(MethodImplOptions.NoInlining)] get { return Math.Abs(Length - 1) < 1e-9f; } }
        public float this[int index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Any index other than 0 or 1 matches no case and changes nothing; there is no
                // getter.
                switch (index)
                {
                    case 0: X = value; break;
                    case 1: Y = value; break;
                }
            }
        }

        public bool IsNaN { [MethodImpl(MethodImplOptions.NoInlining)] get { return float.IsNaN(X) || float.IsNaN(Y); } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Normalize()
        {
            float length = Length;
            // A zero vector is left as it is, which keeps division by zero from turning the
            // components into NaN.
            if (length > 0)
            {
                X /= length;
                Y /= length;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLength(float newLength)
        {
            // (3, 4) with newLength 10 normalizes to (0.6, 0.8) and becomes (6, 8); a zero vector
            // stays zero whatever newLength is, and a negative newLength reverses the direction.
            Normalize();
            X *= newLength;
            Y *= newLength;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClampLength(float maxLength)
        {
            // Compares squares to avoid a square root: with maxLength 5, (6, 8) has LengthSq 100 >
            // 25 and becomes (3, 4), while (3, 4) itself is left alone.
            if (LengthSq > maxLength * maxLength)
                SetLength(maxLength);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClampLengthOne() { ClampLength(1); }

        /// <summary>
        /// These aliases come after Zero, One, Right and Up in declaration order, so they copy the
        /// finished values; static fields placed above those would copy default zeros.
        /// </summary>
        public static readonly Vector2 zero = Zero;
        public static readonly Vector2 one = One;
        public static readonly Vector2 UnitX = Right;
        public static readonly Vector2 UnitY = Up;

        public float x { get { return X; } set { X = value; } }
        public float y { get { return Y; } set { Y = value; } }

        public void Set(float x, float y) { X = x; Y = y; }

        /// <summary>
        /// A normalized copy; a zero vector stays zero.
        /// </summary>
        public Vector2 AsNormalized()
        {
            Vector2 v = this;
            v.Normalize();
            return v;
        }

        /// <summary>
        /// From a at t = 0 to b at t = 1; t is clamped to [0, 1].
        /// </summary>
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Math.Max(0, Math.Min(1, t));
            // Lerp((0,0), (10,20), 0.25) gives (2.5, 5); t = 2 is clamped to 1 and gives b.
            return a + (b - a) * t;
        }

        public static float Dot(Vector2 a, Vector2 b) { return a.X * b.X + a.Y * b.Y; }
        public static float Distance(Vector2 a, Vector2 b) { return (a - b).Length; }

        /// <summary>
        /// Where the segment a1-a2 crosses the segment b1-b2; parallel segments don't intersect.
        /// </summary>
        public static (bool Intersects, Vector2 Point) Intersection(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
        {
            Vector2 r = a2 - a1, s = b2 - b1;
            // The 2D cross product of the two directions; it is zero when they are parallel or
            // collinear, or when either segment has zero length.
            float denominator = r.X * s.Y - r.Y * s.X;
            if (denominator == 0)
                return (false, NaN);
            Vector2 d = b1 - a1;
            // t is the fraction along a1→a2 and u the fraction along b1→b2. For a1=(0,0),
            // a2=(2,2), b1=(0,2), b2=(2,0): den = −8, d = (0,2), t = −4/−8 = 0.5, u = 0.5, giving
            // the point (1, 1).
            float t = (d.X * s.Y - d.Y * s.X) / denominator;
            float u = (d.X * r.Y - d.Y * r.X) / denominator;
            // Both fractions must lie in [0, 1], endpoints included; crossings on the infinite
            // lines outside either segment return false with NaN.
            bool intersects = t >= 0 && t <= 1 && u >= 0 && u <= 1;
            return (intersects, intersects ? a1 + r * t : NaN);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator -(Vector2 v) { return new Vector2(-v.X, -v.Y); }
        public static Vector2 operator *(Vector2 v, float factor) { return new Vector2(v.X * factor, v.Y * factor); }
        public static Vector2 operator *(float factor, Vector2 v) { return v * factor; }
        public static Vector2 operator /(Vector2 v, float divisor) { return new Vector2(v.X / divisor, v.Y / divisor); }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.Equals(b); }
        public static bool operator !=(Vector2 a, Vector2 b) { return !a.Equals(b); }

        /// <summary>
        /// Exact comparison, so a NaN component makes a vector unequal even to itself.
        /// </summary>
        public bool Equals(Vector2 other) { return X == other.X && Y == other.Y; }
        public override bool Equals(object obj) { return obj is Vector2 && Equals((Vector2)obj); }
        public override int GetHashCode() { return HashCode.Combine(X, Y); }
        /// <summary>
        /// string.Format without a provider formats with the current culture, so the decimal
        /// separator can differ between machines.
        /// </summary>
        public override string ToString() { return string.Format("({0}, {1})", X, Y); }

        public Vector2 Perpendicular
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // (x, y) becomes (y, −x), a quarter turn clockwise with Y up: Up (0, 1) gives
                // Right (1, 0).
                return new Vector2 { X = this.Y, Y = -this.X };
            }
        }
    };
}
