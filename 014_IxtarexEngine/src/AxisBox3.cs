using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    /// <summary>
    /// An axis-aligned box from Min to Max. A box whose Min lies above its Max on some axis is empty;
    /// the default box (all zeros) is a point, not empty.
    /// </summary>
    [Serializable]
    public struct AxisBox3 : IEquatable<AxisBox3>
    {
        public Vector3 Min;
        public Vector3 Max;

        /// <summary>
        /// The box that holds nothing: merging it with a box gives that box.
        /// </summary>
        public static readonly AxisBox3 Empty = new AxisBox3(
            new Vector3(float.MaxValue, float.MaxValue, float.MaxValue),
            new Vector3(float.MinValue, float.MinValue, float.MinValue));

        public AxisBox3(Vector3 min, Vector3 max)
        {
            Min = min;
            Max = max;
        }

        public AxisBox3(float x0, float x1, float y0, float y1, float z0, float z1)
        {
            Min = new Vector3(x0, y0, z0);
            Max = new Vector3(x1, y1, z1);
        }

        public bool IsEmpty { get { return Min.X > Max.X || Min.Y > Max.Y || Min.Z > Max.Z; } }
        public Vector3 Center { get { return new Vector3((Min.X + Max.X) * 0.5f, (Min.Y + Max.Y) * 0.5f, (Min.Z + Max.Z) * 0.5f); } }
        public Vector3 Size { get { return new Vector3(Max.X - Min.X, Max.Y - Min.Y, Max.Z - Min.Z); } }

        public float Width { get { return Max.X - Min.X; } }

        /// <summary>
        /// The area of the box's six faces; 0 for an empty box.
        /// </summary>
        public float Area
        {
            get
            {
                if (IsEmpty)
                    return 0;
                Vector3 size = Size;
                return 2 * (size.X * size.Y + size.Y * size.Z + size.Z * size.X);
            }
        }

        /// <summary>
        /// Y grows upwards, so the top is Max.Y.
        /// </summary>
        public float Top { get { return Max.Y; } }

        /// <summary>
        /// The area of the box seen from above.
        /// </summary>
        public float XZArea { get { return (Max.X - Min.X) * (Max.Z - Min.Z); } }

        /// <summary>
        /// Half the diagonal of the box seen from above: the radius of the circle on the ground
        /// that holds it.
        /// </summary>
        public float XZRadius
        {
            get
            {
                float halfX = (Max.X - Min.X) * 0.5f;
                float halfZ = (Max.Z - Min.Z) * 0.5f;
                return (float)Math.Sqrt(halfX * halfX + halfZ * halfZ);
            }
        }

        /// <summary>
        /// The box seen from above: its X and Z ranges as the X and Y of a 2D box.
        /// </summary>
        public AxisBox2 BoundsXZ { get { return new AxisBox2(new Vector2(Min.X, Min.Z), new Vector2(Max.X, Max.Z)); } }

        /// <summary>
        /// Corner i takes Max where bit 0 (X), bit 1 (Y) or bit 2 (Z) of i is set, else Min:
        /// Corner0 is Min, Corner7 is Max, and 0, 1, 3, 2 go round the bottom face.
        /// </summary>
        public Vector3 Corner0 { get { return Corner(0); } }
        public Vector3 Corner1 { get { return Corner(1); } }
        public Vector3 Corner2 { get { return Corner(2); } }
        public Vector3 Corner3 { get { return Corner(3); } }
        public Vector3 Corner4 { get { return Corner(4); } }
        public Vector3 Corner5 { get { return Corner(5); } }
        public Vector3 Corner6 { get { return Corner(6); } }
        public Vector3 Corner7 { get { return Corner(7); } }

        private Vector3 Corner(int i)
        {
            return new Vector3((i & 1) != 0 ? Max.X : Min.X, (i & 2) != 0 ? Max.Y : Min.Y, (i & 4) != 0 ? Max.Z : Min.Z);
        }

        public bool Contains(Vector3 p)
        {
            return p.X >= Min.X && p.X <= Max.X && p.Y >= Min.Y && p.Y <= Max.Y && p.Z >= Min.Z && p.Z <= Max.Z;
        }

        public bool Intersects(AxisBox3 other)
        {
            return Min.X <= other.Max.X && Max.X >= other.Min.X
                && Min.Y <= other.Max.Y && Max.Y >= other.Min.Y
                && Min.Z <= other.Max.Z && Max.Z >= other.Min.Z;
        }

        /// <summary>
        /// The smallest box that holds both; an empty box adds nothing.
        /// </summary>
        public static AxisBox3 Merge(AxisBox3 a, AxisBox3 b)
        {
            if (a.IsEmpty)
                return b;
            if (b.IsEmpty)
                return a;
            return new AxisBox3(
                new Vector3(Math.Min(a.Min.X, b.Min.X), Math.Min(a.Min.Y, b.Min.Y), Math.Min(a.Min.Z, b.Min.Z)),
                new Vector3(Math.Max(a.Max.X, b.Max.X), Math.Max(a.Max.Y, b.Max.Y), Math.Max(a.Max.Z, b.Max.Z)));
        }

        /// <summary>
        /// The smallest box that holds every box; Empty when there are none.
        /// </summary>
        public static AxisBox3 Merge(IEnumerable<AxisBox3> boxes)
        {
            AxisBox3 result = Empty;
            foreach (AxisBox3 box in boxes)
                result = Merge(result, box);
            return result;
        }

        /// <summary>
        /// The smallest box that holds every point, each first moved by the transform when one is
        /// given; Empty when there are none.
        /// </summary>
        public static AxisBox3 CreateFromPoints(IEnumerable<Vector3> points, Matrix4? transform = null)
        {
            AxisBox3 box = Empty;
            foreach (Vector3 point in points)
            {
                Vector3 p = transform.HasValue ? transform.Value.TransformPoint(point) : point;
                box = Merge(box, new AxisBox3(p, p));
            }
            return box;
        }

        public static bool operator ==(AxisBox3 a, AxisBox3 b) { return a.Equals(b); }
        public static bool operator !=(AxisBox3 a, AxisBox3 b) { return !a.Equals(b); }

        public bool Equals(AxisBox3 other) { return Min.Equals(other.Min) && Max.Equals(other.Max); }
        public override bool Equals(object obj) { return obj is AxisBox3 && Equals((AxisBox3)obj); }
        public override int GetHashCode() { return HashCode.Combine(Min, Max); }
        public override string ToString() { return string.Format("[{0} - {1}]", Min, Max); }
    }
}
