using System;

namespace Game.Scripts.Extensions
{
    public static class FloatExtensions
    {
        /// <summary>
        /// The greatest whole number not above the value.
        /// </summary>
        public static float Floor(this float value) => MathF.Floor(value);
    }
}
