using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine {
    /*  RectInt is a structure that represents a rectangle, defined by an integer pair position
        and integer pair dimension, i.e. a position, and a size.
    */
    public partial struct RectInt : IEquatable<RectInt>
    {
        /// <summary>
        /// Position plus size; the opposite edges are derived, not stored.
        /// </summary>
        public int X;			//!< Horizontal position of the rect
        public int Y;			//!< Vertical position of the rect
        public int Width;		//!< Horizontal size of the rect
        public int Height;		//!< Vertical size of the rect

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RectInt(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public bool Equals(RectInt other) { return X == other.X && Y == other.Y && Width == other.Width && Height == other.Height; }
        public override bool Equals(object obj) { return obj is RectInt && Equals((RectInt)obj); }
        public override int GetHashCode() { return HashCode.Combine(X, Y, Width, Height); }

        public int x { get { return X; } }
        public int y { get { return Y; } }
        public int width { get { return Width; } }
        public int height { get { return Height; } }

        public int Left { [MethodImpl(MethodImplOptions.NoInlining)] get { return X; } }
        public int Top { [MethodImpl(MethodImplOptions.NoInlining)] get { return Y; } }
        /// <summary>
        /// X + Width, e.g. X=2, Width=3 gives 5. Int addition wraps on overflow in the default
        /// unchecked context.
        /// </summary>
        public int Right { [MethodImpl(MethodImplOptions.NoInlining)] get { return X + Width; } }
        /// <summary>
        /// Same rule as Right: Y + Height.
        /// </summary>
        public int Bottom { [MethodImpl(MethodImplOptions.NoInlining)] get { return Y + Height; } }
    };
}
