using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Float helpers beside Mathf: blends, range mapping and random numbers.
    /// </summary>
    public static class MathUtils
    {
        private static readonly Random random = new Random();

        public static float Pow(float value, float power) { return (float)Math.Pow(value, power); }
        public static int CeilToInt(float value) { return (int)Math.Ceiling(value); }

        /// <summary>
        /// From a at t = 0 to b at t = 1; t is clamped to [0, 1].
        /// </summary>
        public static float Lerp(float a, float b, float t) { return Mathf.Lerp(a, b, t); }

        /// <summary>
        /// Where value lies from a (0) to b (1), clamped to [0, 1]; 0 when a equals b.
        /// </summary>
        public static float InverseLerp(float a, float b, float value)
        {
            if (a == b)
                return 0;
            return Mathf.Clamp01((value - a) / (b - a));
        }

        /// <summary>
        /// Maps value from [fromMin, fromMax] onto [toMin, toMax], clamped to that range, along the
        /// given curve.
        /// </summary>
        public static float TransformRange(float fromMin, float fromMax, float toMin, float toMax, float value, MapTo curve = MapTo.Linear)
        {
            float t = InverseLerp(fromMin, fromMax, value);
            if (curve == MapTo.Sinus)
                t = (float)Math.Sin(t * Math.PI / 2);
            return toMin + (toMax - toMin) * t;
        }

        /// <summary>
        /// A random float in [0, 1).
        /// </summary>
        public static float getRandomFloat()
        {
            lock (random)
                return (float)random.NextDouble();
        }

        /// <summary>
        /// A random float in [min, max).
        /// </summary>
        public static float RandomNextFloat(float min, float max) { return min + (max - min) * getRandomFloat(); }
    }
}
