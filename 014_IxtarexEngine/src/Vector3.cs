using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine {
    [StructLayout(LayoutKind.Explicit)]
    [System.Serializable]
    [FastAccess]
    public partial struct Vector3 : IFormattable, IEquatable<Vector3> {
        /// <summary>
        /// Explicit offsets 0, 4 and 8 keep X, Y, Z packed as three consecutive floats.
        /// </summary>
        [FieldOffset(0)] public float X;
        [FieldOffset(sizeof(float) * 1)] public float Y;
        [FieldOffset(sizeof(float) * 2)] public float Z;

        public static readonly Vector3 Zero = new Vector3(0, 0, 0);
        public static readonly Vector3 One = new Vector3(1, 1, 1);
        public static readonly Vector3 Up = new Vector3(0, 1, 0);
        public static readonly Vector3 Down = new Vector3(0, -1, 0);
        public static readonly Vector3 Right = new Vector3(1, 0, 0);
        public static readonly Vector3 Left = new Vector3(-1, 0, 0);
        /// <summary>
        /// Front is +Z and Up is +Y.
        /// </summary>
        public static readonly Vector3 Front = new Vector3(0, 0, 1);
        public static readonly Vector3 Back = new Vector3(0, 0, -1);
        public static readonly Vector3 NaN = new Vector3(float.NaN, float.NaN, float.NaN);

        /// <summary>
        /// Copies the components into a separate struct; later changes to this vector do not reach
        /// that copy.
        /// </summary>
        public Vector3Sizzle Sizzle { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Vector3Sizzle { X = X, Y = Y, Z = Z }; } }
        public float Length { [MethodImpl(MethodImplOptions.NoInlining)] get { return (float)Math.Sqrt(LengthSq); } }
        public float LengthSq { [MethodImpl(MethodImplOptions.NoInlining)] get { return X * X + Y * Y + Z * Z; } }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3(Vector3 vector3) { X = vector3.X; Y = vector3.Y; Z = vector3.Z; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3(Vector2 vector2, float z = 0) { X = vector2.X; Y = vector2.Y; Z = z; }
        public bool IsZero
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Lengths below 1e-9 count as zero.
                return Length < 1e-9f;
            }
        }
        public bool IsUnit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Tolerance is 1e-9 on the length, not on its square.
                return Math.Abs(Length - 1) < 1e-9f;
            }
        }

        public float this[int index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Any index other than 0, 1 or 2 is ignored without error.
                switch (index)
                {
                    case 0: X = value; break;
                    case 1: Y = value; break;
                    case 2: Z = value; break;
                }
            }
        }
        public bool IsNaN { [MethodImpl(MethodImplOptions.NoInlining)] get { return float.IsNaN(X) || float.IsNaN(Y) || float.IsNaN(Z); } }
        public bool IsInfinite { [MethodImpl(MethodImplOptions.NoInlining)] get { return float.IsInfinity(X) || float.IsInfinity(Y) || float.IsInfinity(Z); } }
        public bool IsValid { [MethodImpl(MethodImplOptions.NoInlining)] get { return !IsNaN && !IsInfinite; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Normalize()
        {
            float length = Length;
            // A zero vector stays zero instead of dividing by zero.
            if (length > 0)
            {
                X /= length;
                Y /= length;
                Z /= length;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLength(float newLength)
        {
            // Normalize leaves a zero vector zero, so SetLength keeps it zero. (3,4,0) with
            // SetLength(10) becomes (6,8,0).
            Normalize();
            X *= newLength;
            Y *= newLength;
            Z *= newLength;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClampLength(float maxLength)
        {
            // Compares squares to skip a square root. (6,8,0) with ClampLength(5) becomes (3,4,0);
            // (1,1,0) is untouched.
            if (LengthSq > maxLength * maxLength)
                SetLength(maxLength);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClampLengthOne() { ClampLength(1); }
    };
}
