using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// An RGBA colour of floats, each channel 0 to 1 in the usual range.
    /// </summary>
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        public float R;
        public float G;
        public float B;
        public float A;

        public static readonly Color Black = new Color(0, 0, 0, 1);
        public static readonly Color White = new Color(1, 1, 1, 1);
        public static readonly Color Gray = new Color(0.5f, 0.5f, 0.5f, 1);
        public static readonly Color Red = new Color(1, 0, 0, 1);
        public static readonly Color Green = new Color(0, 1, 0, 1);
        public static readonly Color Blue = new Color(0, 0, 1, 1);
        public static readonly Color Yellow = new Color(1, 1, 0, 1);

        public Color(float r, float g, float b, float a = 1)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public float r { get { return R; } set { R = value; } }
        public float g { get { return G; } set { G = value; } }
        public float b { get { return B; } set { B = value; } }
        public float a { get { return A; } set { A = value; } }

        /// <summary>
        /// A colour from bytes, 0 to 255 a channel.
        /// </summary>
        public static Color RGBA(byte r, byte g, byte b, byte a)
        {
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }

        /// <summary>
        /// A colour from a packed 0xRRGGBBAA value.
        /// </summary>
        public static Color FromRgba32(uint rgba)
        {
            return RGBA((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
        }

        /// <summary>
        /// Each channel from a at t = 0 to b at t = 1; t is clamped to [0, 1].
        /// </summary>
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Math.Max(0, Math.Min(1, t));
            return new Color(a.R + (b.R - a.R) * t, a.G + (b.G - a.G) * t, a.B + (b.B - a.B) * t, a.A + (b.A - a.A) * t);
        }

        /// <summary>
        /// Packed as 0xAARRGGBB, each channel clamped to [0, 1] and rounded.
        /// </summary>
        public uint ToArgb()
        {
            return ((uint)ToByte(A) << 24) | ((uint)ToByte(R) << 16) | ((uint)ToByte(G) << 8) | ToByte(B);
        }

        /// <summary>
        /// Packed as 0xRRGGBBAA (the order <see cref="FromRgba32"/> reads), each channel clamped to
        /// [0, 1] and rounded.
        /// </summary>
        public uint ToRgba32()
        {
            return ((uint)ToByte(R) << 24) | ((uint)ToByte(G) << 16) | ((uint)ToByte(B) << 8) | ToByte(A);
        }

        internal static byte ToByte(float channel)
        {
            return (byte)Math.Round(Math.Max(0, Math.Min(1, channel)) * 255);
        }

        public static Color operator +(Color a, Color b) { return new Color(a.R + b.R, a.G + b.G, a.B + b.B, a.A + b.A); }
        public static Color operator -(Color a, Color b) { return new Color(a.R - b.R, a.G - b.G, a.B - b.B, a.A - b.A); }
        public static Color operator *(Color a, Color b) { return new Color(a.R * b.R, a.G * b.G, a.B * b.B, a.A * b.A); }
        public static Color operator *(Color a, float factor) { return new Color(a.R * factor, a.G * factor, a.B * factor, a.A * factor); }
        public static Color operator *(float factor, Color a) { return a * factor; }

        public static bool operator ==(Color a, Color b) { return a.Equals(b); }
        public static bool operator !=(Color a, Color b) { return !a.Equals(b); }

        public static implicit operator Color(Color32 c) { return RGBA(c.R, c.G, c.B, c.A); }
        public static explicit operator Color32(Color c) { return new Color32(ToByte(c.R), ToByte(c.G), ToByte(c.B), ToByte(c.A)); }

        public bool Equals(Color other) { return R == other.R && G == other.G && B == other.B && A == other.A; }
        public override bool Equals(object obj) { return obj is Color && Equals((Color)obj); }
        public override int GetHashCode() { return HashCode.Combine(R, G, B, A); }
        public override string ToString() { return string.Format("({0}, {1}, {2}, {3})", R, G, B, A); }

        /// <summary>
        /// The colour's red, green and blue as a vector (a shader's colour parameter).
        /// </summary>
        public static implicit operator Vector3(Color c) { return new Vector3(c.R, c.G, c.B); }
    }
}
