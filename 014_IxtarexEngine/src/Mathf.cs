using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Float maths: System.Math in single precision, and the clamps and blends the engine uses.
    /// </summary>
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float pi = PI;
        /// <summary>
        /// The tolerance of Approximately.
        /// </summary>
        public const float epsilon = 1e-6f;

        public static float Sin(float radians) { return (float)Math.Sin(radians); }
        public static float Cos(float radians) { return (float)Math.Cos(radians); }
        public static float Tan(float radians) { return (float)Math.Tan(radians); }
        public static float Sqrt(float value) { return (float)Math.Sqrt(value); }
        public static float Pow(float value, float power) { return (float)Math.Pow(value, power); }
        public static float exp(float power) { return (float)Math.Exp(power); }
        public static float Abs(float value) { return Math.Abs(value); }
        public static int Abs(int value) { return Math.Abs(value); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static int Max(int a, int b) { return Math.Max(a, b); }

        /// <summary>
        /// -1, 0 or 1 as the value is negative, zero or positive.
        /// </summary>
        public static float Sign(float value) { return Math.Sign(value); }

        /// <summary>
        /// To the nearest integer; halves go to the even one (2.5 gives 2, 3.5 gives 4).
        /// </summary>
        public static int RoundToInt(float value) { return (int)Math.Round(value); }

        public static float Clamp01(float value) { return Clamp(value, 0, 1); }
        public static float Deg2Rad(float degrees) { return degrees * (PI / 180f); }
        public static float Log2(float value) { return (float)Math.Log2(value); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }

        /// <summary>
        /// From a at t = 0 to b at t = 1; t is clamped to [0, 1].
        /// </summary>
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0, 1); }

        /// <summary>
        /// Whether a and b differ by no more than epsilon, or by a millionth of the larger one.
        /// </summary>
        public static bool Approximately(float a, float b)
        {
            return Math.Abs(a - b) <= Math.Max(epsilon, 1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)));
        }
    }
}
