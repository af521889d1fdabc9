/*
 * A grid cell as an integer column and row, compared by value: two cells are equal when both
 * coordinates match, and equal cells hash alike, so they work as dictionary and set keys.
 */
using System;

namespace Game.LevelEnd
{
    /// <summary>
    /// A cell of a grid: its column x and row y.
    /// </summary>
    public struct Vector2Int : IEquatable<Vector2Int>
    {
        public int x;
        public int y;

        public static Vector2Int zero => new Vector2Int(0, 0);

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public bool Equals(Vector2Int other) => x == other.x && y == other.y;

        /// <summary>
        /// A boxed comparison lands here; any object that is not a Vector2Int, null included, is
        /// unequal.
        /// </summary>
        public override bool Equals(object obj) => obj is Vector2Int other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(x, y);

        public static bool operator ==(Vector2Int a, Vector2Int b) => a.Equals(b);

        public static bool operator !=(Vector2Int a, Vector2Int b) => !a.Equals(b);
    }
}
