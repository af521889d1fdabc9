using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// An RGBA colour of bytes, 0 to 255 a channel.
    /// </summary>
    [Serializable]
    public struct Color32 : IEquatable<Color32>
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public static readonly Color32 Black = new Color32(0, 0, 0, 255);
        public static readonly Color32 White = new Color32(255, 255, 255, 255);
        public static readonly Color32 Red = new Color32(255, 0, 0, 255);
        public static readonly Color32 Blue = new Color32(0, 0, 255, 255);
        public static readonly Color32 Yellow = new Color32(255, 255, 0, 255);
        public static readonly Color32 Cyan = new Color32(0, 255, 255, 255);
        public static readonly Color32 Magenta = new Color32(255, 0, 255, 255);
        public static readonly Color32 Transparent = new Color32(0, 0, 0, 0);

        public Color32(byte r, byte g, byte b, byte a = 255)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        /// <summary>
        /// From float channels 0 to 1, clamped and rounded to bytes.
        /// </summary>
        public Color32(float r, float g, float b, float a = 1)
        {
            R = Color.ToByte(r);
            G = Color.ToByte(g);
            B = Color.ToByte(b);
            A = Color.ToByte(a);
        }

        public byte r { get { return R; } set { R = value; } }
        public byte g { get { return G; } set { G = value; } }
        public byte b { get { return B; } set { B = value; } }
        public byte a { get { return A; } set { A = value; } }

        /// <summary>
        /// Each channel from a at t = 0 to b at t = 1, rounded; t is clamped to [0, 1].
        /// </summary>
        public static Color32 Lerp(Color32 a, Color32 b, float t)
        {
            return (Color32)Color.Lerp(a, b, t);
        }

        /// <summary>
        /// Packed as 0xAARRGGBB.
        /// </summary>
        public static implicit operator uint(Color32 c) { return ((uint)c.A << 24) | ((uint)c.R << 16) | ((uint)c.G << 8) | c.B; }

        /// <summary>
        /// R, G and B as 0 to 1 in X, Y and Z; alpha is dropped.
        /// </summary>
        public static implicit operator Vector3(Color32 c) { return new Vector3(c.R / 255f, c.G / 255f, c.B / 255f); }

        public static bool operator ==(Color32 a, Color32 b) { return a.Equals(b); }
        public static bool operator !=(Color32 a, Color32 b) { return !a.Equals(b); }

        public bool Equals(Color32 other) { return R == other.R && G == other.G && B == other.B && A == other.A; }
        public override bool Equals(object obj) { return obj is Color32 && Equals((Color32)obj); }
        public override int GetHashCode() { return (R << 24) | (G << 16) | (B << 8) | A; }
        public override string ToString() { return string.Format("({0}, {1}, {2}, {3})", R, G, B, A); }
    
        /// <summary>
        /// The colour packed as 0xAARRGGBB.
        /// </summary>
        public uint ToArgb() { return this; }
}
}
