/*
 * A plane angle stored as one float of radians. It can be built from degrees, clamped degrees or
 * byte steps, wrapped into (-π, π], interpolated the short way round the circle, combined with
 * arithmetic and ordered. Every operator and comparison works on the raw radians, so two angles a
 * full turn apart stay unequal until normalized.
 */
using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A plane angle, kept in radians.
    /// </summary>
    [Serializable]
    public struct Angle : IEquatable<Angle>, IComparable<Angle>
    {
        /// <summary>
        /// About 57.2958. FromDegrees divides by it and Degrees multiplies by it, so the two
        /// conversions undo each other.
        /// </summary>
        private const float DegreesPerRadian = (float)(180.0 / Math.PI);
        private const float TwoPi = (float)(2.0 * Math.PI);

        private float radians;

        public static readonly Angle Zero = new Angle(0);

        public Angle(float radians)
        {
            this.radians = radians;
        }

        public float Degrees { get { return radians * DegreesPerRadian; } }
        public float DegreeValue { get { return Degrees; } }

        public static Angle FromRadians(float radians) { return new Angle(radians); }
        public static Angle FromDegrees(float degrees) { return new Angle(degrees / DegreesPerRadian); }

        /// <summary>
        /// The angle of the given degrees, held within [minDegrees, maxDegrees].
        /// </summary>
        public static Angle FromClamped(float degrees, float minDegrees, float maxDegrees)
        {
            return FromDegrees(Math.Max(minDegrees, Math.Min(maxDegrees, degrees)));
        }

        /// <summary>
        /// A byte angle: 256 steps make a whole turn, so 64 is a right angle and 192 is -90°.
        /// </summary>
        public static Angle FromByte(byte value)
        {
            // For example, 192 gives 192 × 2π / 256 = 1.5π radians, which Normalized wraps to
            // -π/2, that is -90°.
            return new Angle(value * TwoPi / 256).Normalized;
        }

        /// <summary>
        /// The same direction, wrapped into (-π, π].
        /// </summary>
        public Angle Normalized
        {
            get
            {
                // IEEERemainder rounds the quotient to the nearest whole number, so 1.5π becomes
                // -0.5π and the result lies in [-π, π]. The next step moves -π up to π so the
                // range is half-open.
                float wrapped = (float)Math.IEEERemainder(radians, TwoPi);
                if (wrapped <= -Math.PI)
                    wrapped += TwoPi;
                return new Angle(wrapped);
            }
        }

        /// <summary>
        /// Goes from a to b along the shorter way round the circle.
        /// </summary>
        public static Angle Lerp(Angle a, Angle b, float t)
        {
            // Normalizing the difference picks the shorter arc. From 170° to -170° the raw
            // difference is -340°, which wraps to 20°, so t = 0.5 gives 180°. The result itself is
            // not normalized.
            float difference = (b - a).Normalized.radians;
            return new Angle(a.radians + difference * t);
        }

        public static Angle operator +(Angle a, Angle b) { return new Angle(a.radians + b.radians); }
        public static Angle operator -(Angle a, Angle b) { return new Angle(a.radians - b.radians); }
        public static Angle operator -(Angle a) { return new Angle(-a.radians); }
        public static Angle operator *(Angle a, float factor) { return new Angle(a.radians * factor); }
        public static Angle operator *(float factor, Angle a) { return new Angle(a.radians * factor); }
        public static Angle operator /(Angle a, float divisor) { return new Angle(a.radians / divisor); }
        /// <summary>
        /// Dividing an angle by an angle gives a plain ratio, for example 90° / 45° = 2.
        /// </summary>
        public static float operator /(Angle a, Angle b) { return a.radians / b.radians; }

        /// <summary>
        /// Exact float equality, so 0 and 2π compare unequal.
        /// </summary>
        public static bool operator ==(Angle a, Angle b) { return a.radians == b.radians; }
        public static bool operator !=(Angle a, Angle b) { return a.radians != b.radians; }
        public static bool operator <(Angle a, Angle b) { return a.radians < b.radians; }
        public static bool operator >(Angle a, Angle b) { return a.radians > b.radians; }
        public static bool operator <=(Angle a, Angle b) { return a.radians <= b.radians; }
        public static bool operator >=(Angle a, Angle b) { return a.radians >= b.radians; }

        public bool Equals(Angle other) { return radians == other.radians; }
        public override bool Equals(object obj) { return obj is Angle && Equals((Angle)obj); }
        public override int GetHashCode() { return radians.GetHashCode(); }
        public int CompareTo(Angle other) { return radians.CompareTo(other.radians); }
        /// <summary>
        /// Degrees with at most two decimals, for example 1.5708 radians prints as "90°".
        /// </summary>
        public override string ToString() { return Degrees.ToString("0.##") + "°"; }
    }
}
