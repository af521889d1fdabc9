/*
 * Wraps a pair of float coordinates, named x and y in lower case, and converts implicitly both
 * ways with Vector2, so either can be passed where the other is expected.
 */
using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A point on the screen or a grid, in x and y.
    /// </summary>
    [Serializable]
    public struct Point2 : IEquatable<Point2>
    {
        public float x;
        public float y;

        public Point2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector2(Point2 p) { return new Vector2(p.x, p.y); }
        public static implicit operator Point2(Vector2 v) { return new Point2(v.X, v.Y); }

        /// <summary>
        /// Exact, with no tolerance: points reached by different float arithmetic may not be equal.
        /// </summary>
        public bool Equals(Point2 other) { return x == other.x && y == other.y; }
        public override bool Equals(object obj) { return obj is Point2 && Equals((Point2)obj); }
        public override int GetHashCode() { return HashCode.Combine(x, y); }
        public override string ToString() { return string.Format("({0}, {1})", x, y); }
    }
}
