/*
 * Holds one glyph's offsets, rotations, scales and alpha, laid out in order without padding so
 * that Textfield can hand it to native calls. Identity has zero offsets and rotations, and a scale
 * and alpha of 1.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine.UI.Flash.Text
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    public struct GlyphTransform
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static GlyphTransform()
        {
        }

        public float X;

        public float Y;

        public float Z;

        public float RotationX;

        public float RotationY;

        public float Rotation;

        public float ScaleX;

        public float ScaleY;

        public float Alpha;

        public static readonly GlyphTransform Identity = new GlyphTransform
        {
            X = 0f,
            Y = 0f,
            Z = 0f,
            RotationX = 0f,
            RotationY = 0f,
            Rotation = 0f,
            ScaleX = 1f,
            ScaleY = 1f,
            Alpha = 1f
        };
    }
}
