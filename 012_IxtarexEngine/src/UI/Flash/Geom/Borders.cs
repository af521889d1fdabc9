using System;
using System.ComponentModel;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Flash.Geom
{
    /// <summary>
    /// Represents border sizes or distances between the edge of one rectangle to the edge of an inner rectangle.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [FastAccess]
    public unsafe partial struct Borders : IComparable, IEquatable<Borders>, IFastAccess
    {
        /// <summary>
        /// Values are stored as given. Negative sizes are accepted.
        /// </summary>
        private float top;
        /// <summary>
        /// Gets or sets the size or distance from the edge of one rectangle to the edge of another one at the top.
        /// </summary>
        public float Top
        {
            get
            {
                return top;
            }
            set
            {
                top = value;
            }
        }

        private float right;
        /// <summary>
        /// Gets or sets the size or distance from the edge of one rectangle to the edge of another one on the right.
        /// </summary>
        public float Right
        {
            get
            {
                return right;
            }
            set
            {
                right = value;
            }
        }

        private float bottom;
        /// <summary>
        /// Gets or sets the size or distance from the edge of one rectangle to the edge of another one at the bottom.
        /// </summary>
        public float Bottom
        {
            get
            {
                return bottom;
            }
            set
            {
                bottom = value;
            }
        }

        private float left;
        /// <summary>
        /// Gets or sets the size or distance from the edge of one rectangle to the edge of another one at the left.
        /// </summary>
        public float Left
        {
            get
            {
                return left;
            }
            set
            {
                left = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the struct with equal border sizes in all directions (top, right, bottom, left).
        /// </summary>
        /// <param name="size">
        /// The size (or distance between the rectangle edges) to be used in all four directions.
        /// </param>
        public Borders(float size) : this(size, size)
        { }

        /// <summary>
        /// Initializes a new instance of the struct with equal border sizes in horizontal and vertical directions.
        /// </summary>
        /// <param name="horizontalSize">The size (or distance between the rectangle edges) in horizontal direction (left and right).</param>
        /// <param name="verticalSize">The size (or distance between the rectangle edges) in vertical direction (top and bottom).</param>
        public Borders(float horizontalSize, float verticalSize) : this(verticalSize, horizontalSize, verticalSize, horizontalSize)
        { }

        /// <summary>
        /// Initializes a new instance of the struct with individual sizes for each of the four directions (top, right, bottom, left).
        /// </summary>
        /// <param name="top">
        /// The size (or distance between the rectangle edges) at the top (in vertical direction either upwards or downwards depending on the coordinate system).
        /// </param>
        /// <param name="right">
        /// The size (or distance between the rectangle edges) at the right (towards higher coordinates as per definition of the coordinate system).
        /// </param>
        /// <param name="bottom">
        /// The size (or distance between the rectangle edges) at the bottom (in vertical direction either upwards or downwards depending on the coordinate system).
        /// </param>
        /// <param name="left">
        /// The size (or distance between the rectangle edges) at the left (towards lower coordinates as per definition of the coordinate system).
        /// </param>
        public Borders(float top = 0, float right = 0, float bottom = 0, float left = 0)
        {
            // The parameter order is top, right, bottom, left. Borders(a, b) binds to the
            // two-parameter constructor, because C# prefers an overload that needs no defaulted
            // parameters. That constructor maps horizontal to right and left, so new Borders(4, 2)
            // gives top 2, right 4, bottom 2, left 4. new Borders(3) passes through it and gives 3
            // on every side.
            this.top = top;
            this.right = right;
            this.bottom = bottom;
            this.left = left;
        }

        public bool Equals(Borders other)
        {
            return top == other.top && right == other.right && bottom == other.bottom && left == other.left;
        }

        public override bool Equals(object obj)
        {
            return obj is Borders other && Equals(other);
        }

        public override int GetHashCode()
        {
            return System.HashCode.Combine(top, right, bottom, left);
        }

        /// <summary>
        /// Orders by top, then right, bottom and left.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is Borders other))
                return 1;
            int c = top.CompareTo(other.top);
            if (c == 0) c = right.CompareTo(other.right);
            if (c == 0) c = bottom.CompareTo(other.bottom);
            if (c == 0) c = left.CompareTo(other.left);
            return c;
        }

        void IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
