/*
 * Holds two floats, Bias and SlopeScale, which the constructor stores unchanged.
 */
namespace Ixtarex.Engine
{
    using System.Runtime.CompilerServices;

    public struct DepthOffset
    {
        public float Bias;
        public float SlopeScale;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DepthOffset(float b, float s)
        {
            this.Bias = b;
            this.SlopeScale = s;
        }
    }
}
