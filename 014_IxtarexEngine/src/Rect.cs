/*
 * Describes an axis-aligned float rectangle by its left and top offsets plus a size, with the far
 * edges and centre derived on each read.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine {
    public struct Rect
    {
        public float X;			//!< Distance from left border
        public float Y;			//!< Distance from top border
        public float Width;		//!< Width of the rect
        public float Height;	//!< Height of the rect

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect(Vector2 begin, Vector2 end)
        {
            X = begin.X;
            Y = begin.Y;
            // Nothing reorders the corners, so an end left of or above begin gives a negative
            // Width or Height.
            Width = end.X - begin.X;
            Height = end.Y - begin.Y;
        }

        public float XMax { [MethodImpl(MethodImplOptions.NoInlining)] get { return X + Width; } }
        public float YMax { [MethodImpl(MethodImplOptions.NoInlining)] get { return Y + Height; } }
        /// <summary>
        /// Rect(2, 4, 6, 8) has its centre at (5, 8), XMax 8 and YMax 12.
        /// </summary>
        public Vector2 Center { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector2(X + Width * 0.5f, Y + Height * 0.5f); } }
        public static Rect Unit { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Rect(0, 0, 1, 1); } }
        /// <summary>
        /// Every field is negative infinity, and adding two negative infinities stays negative
        /// infinity, so XMax and YMax are too.
        /// </summary>
        public static readonly Rect NegativeInfinity = new Rect(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
    };
}
