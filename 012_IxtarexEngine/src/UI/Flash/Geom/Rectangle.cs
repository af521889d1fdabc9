using System;
using System.ComponentModel;
using static Ixtarex.Engine.Native;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Logs;
using Ixtarex.Templates;

namespace Ixtarex.Engine.UI.Flash.Geom
{
	/// <summary>
	/// A Flash-like rectangle.
	/// </summary>
	[FastAccess]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public unsafe partial struct Rectangle : IFastAccess
	{
		/// <summary>
		/// float.MaxValue is used as the position with zero size.
		/// </summary>
		public static readonly Rectangle Invalid = new Rectangle(float.MaxValue, float.MaxValue, 0, 0);
		public static readonly Rectangle Empty = new Rectangle();

		public float x;
		[Browsable(false)]
		public float X
		{
			get { return this.x; }
			set { this.x = value; }
		}

        public float y;
        [Browsable(false)]
        public float Y
        {
            get { return this.y; }
            set { this.y = value; }
        }
        
        [TemplateIgnore(true)]
        [Browsable(false)]
		public float Right
		{
			get { return this.x + this.width; }
			set
			{
				// Moves the rectangle and keeps its width. For example, width 50 with Right = 200
				// gives x = 150. Bottom works the same way.
				this.x = value - this.width;
			}
		}

        [Browsable(false)]
        [TemplateIgnore(true)]
		public float Bottom
		{
			get { return this.y + this.height; }
			set
			{
				this.y = value - this.height;
			}
		}

        public float width;
        [Browsable(false)]
        public float Width
        {
            get { return width; }
            set { width = value; }
        }

        public float height;
        [Browsable(false)]
        public float Height
        {
            get { return height; }
            set { height = value; }
        }

        [Browsable(false)]
        [TemplateIgnore(true)]
        public float Top
        {
            get { return Y; }
            set { Y = value; }
        }

        [TemplateIgnore(true)]
        [Browsable(false)]
        public float Left
        {
            get { return X; }
            set { X = value; }
        }

        /// <summary>
        /// Takes the position and size of another rectangle.
        /// </summary>
        public void Copy(Rectangle other)
        {
            x = other.x;
            y = other.y;
            width = other.width;
            height = other.height;
        }

        public void SetTo(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        [TemplateIgnore(true)]
        public Point Location
        {
            get { return new Point(x, y); }
            set { x = value.x; y = value.y; }
        }

        [TemplateIgnore(true)]
        public Vector2 Size
        {
            set { Width = value.X; Height = value.Y; }
        }

        [TemplateIgnore(true)]
        public Vector2 Min
        {
            set { X = value.X; Y = value.Y; }
        }

        [TemplateIgnore(true)]
        public Vector2 Max
        {
            // Sets Right and Bottom, which shift the position and keep the size.
            set { Right = value.X; Bottom = value.Y; }
        }

        /// <summary>
        /// Creates a rectangle with the specified position and size.
        /// </summary>
        /// <param name="x">x position of the display bounding rectangle</param>
        /// <param name="y">y position of the display bounding rectangle</param>
        /// <param name="width">the width of the rectangle</param>
        /// <param name="height">the height of the rectangle</param>
        public Rectangle(float x = 0, float y = 0, float width = 0, float height = 0)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        [TemplateIgnore(true)]
        [Browsable(false)]
		public bool IsValid
		{
			get
			{
				// A negative width or height, or the Invalid marker position, makes a rectangle invalid.
				// A zero-size rectangle elsewhere is still valid.
				return width >= 0 && height >= 0 && !(x == float.MaxValue && y == float.MaxValue);
			}
		}

		public void Expand(float x, float y)
		{
			if (!IsValid)
			{
				// An invalid rectangle becomes a zero-size rectangle at the given point.
				this.x = x;
				this.y = y;
				this.width = this.height = 0;
			}
			else
			{
				// The far edges are captured before x and y move. For example, (10, 10, 20, 20)
				// expanded by (0, 40) gives (0, 10, 30, 30).
				float right = Right, bottom = Bottom;
                this.x = MathF.Min(this.x, x);
				this.y = MathF.Min(this.y, y);
				this.width = MathF.Max(right, x) - this.x;
				this.height = MathF.Max(bottom, y) - this.y;
            }
		}

		public void Expand(Rectangle rect)
		{
			// An invalid rect is ignored. Otherwise both of its corners are added.
			if (!rect.IsValid)
				return;
			Expand(rect.X, rect.Y);
			Expand(rect.X + rect.Width, rect.Y + rect.Height);
		}

		/// <summary>
		/// The rectangle moved by the offset, with its size kept.
		/// </summary>
		public Rectangle Add(Vector2 offset)
		{
			return new Rectangle(x + offset.X, y + offset.Y, width, height);
		}

        void IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
