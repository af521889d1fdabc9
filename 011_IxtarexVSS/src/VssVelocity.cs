using Ixtarex.Engine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.VSS
{
    public class VssVelocity
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VssVelocity()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(Vector3 currentPosition, Time deltaTime)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {

        }

        public int AverageFrameCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// Queue keeps the stored per-frame values in arrival order, so the oldest frame is always
        /// the first one dequeued.
        /// </summary>
        Queue<float> m_previousDeltaTimes;
        bool m_isValid;
        int m_averageFrameCount;
    }
}
