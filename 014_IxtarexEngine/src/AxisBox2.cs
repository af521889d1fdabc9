using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// An axis-aligned rectangle from Min to Max. A box whose Min lies above its Max on some axis is
    /// empty.
    /// </summary>
    [Serializable]
    public struct AxisBox2 : IEquatable<AxisBox2>
    {
        public Vector2 Min;
        public Vector2 Max;

        public AxisBox2(Vector2 min, Vector2 max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>
        /// The square of the given half side around a centre.
        /// </summary>
        public AxisBox2(Vector2 center, float halfSize)
        {
            Min = new Vector2(center.X - halfSize, center.Y - halfSize);
            Max = new Vector2(center.X + halfSize, center.Y + halfSize);
        }

        /// <summary>
        /// A box on the ground plane: x0 to x1 along X, z0 to z1 along Z (held in Y).
        /// </summary>
        public AxisBox2(float x0, float x1, float z0, float z1)
        {
            Min = new Vector2(x0, z0);
            Max = new Vector2(x1, z1);
        }

        public bool IsEmpty { get { return Min.X > Max.X || Min.Y > Max.Y; } }
        public Vector2 Center { get { return new Vector2((Min.X + Max.X) * 0.5f, (Min.Y + Max.Y) * 0.5f); } }
        public Vector2 Size { get { return new Vector2(Max.X - Min.X, Max.Y - Min.Y); } }

        public bool Contains(Vector2 p)
        {
            return p.X >= Min.X && p.X <= Max.X && p.Y >= Min.Y && p.Y <= Max.Y;
        }

        /// <summary>
        /// Whether the box, lying in the z = 0 plane, holds the point: X and Y within it and Z 0.
        /// </summary>
        public bool Contains3(Vector3 p)
        {
            return p.Z == 0 && Contains(new Vector2(p.X, p.Y));
        }

        /// <summary>
        /// The smallest box that holds both; an empty box adds nothing.
        /// </summary>
        public static AxisBox2 Merge(AxisBox2 a, AxisBox2 b)
        {
            if (a.IsEmpty)
                return b;
            if (b.IsEmpty)
                return a;
            return new AxisBox2(
                new Vector2(Math.Min(a.Min.X, b.Min.X), Math.Min(a.Min.Y, b.Min.Y)),
                new Vector2(Math.Max(a.Max.X, b.Max.X), Math.Max(a.Max.Y, b.Max.Y)));
        }

        public static bool operator ==(AxisBox2 a, AxisBox2 b) { return a.Equals(b); }
        public static bool operator !=(AxisBox2 a, AxisBox2 b) { return !a.Equals(b); }

        public bool Equals(AxisBox2 other) { return Min.Equals(other.Min) && Max.Equals(other.Max); }
        public override bool Equals(object obj) { return obj is AxisBox2 && Equals((AxisBox2)obj); }
        public override int GetHashCode() { return HashCode.Combine(Min, Max); }
        public override string ToString() { return string.Format("[{0} - {1}]", Min, Max); }
    }
}
