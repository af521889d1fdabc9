using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.VSS
{
    public class VssVelocity
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VssVelocity()
        {
            m_previousDeltaTimes = new Queue<float>();
            m_previousPositions = new Queue<Vector3>();
        }

        /// <summary>
        /// The velocity of the sound object of that id, which its game object carries; it goes to
        /// setVelocity, or to the actor's velocity when that is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VssVelocity(ulong id, GameObject gameObject, Action<ulong, Vector3> setVelocity)
            : this()
        {
            m_id = id;
            m_gameObject = gameObject;
            m_setVelocity = setVelocity;
        }

        /// <summary>
        /// The velocity is the distance covered over the last frames (AverageFrameCount of them,
        /// at least one) divided by the time they took; it is known from the second position on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(Vector3 currentPosition, Time deltaTime)
        {
            m_previousPositions.Enqueue(currentPosition);
            if (m_previousPositions.Count > 1)
            {
                m_previousDeltaTimes.Enqueue(deltaTime.ToSeconds());
            }
            while (m_previousPositions.Count > Math.Max(1, m_averageFrameCount) + 1)
            {
                m_previousPositions.Dequeue();
                m_previousDeltaTimes.Dequeue();
            }
            m_isValid = m_previousPositions.Count > 1;
            if (!m_isValid)
            {
                return;
            }
            float duration = 0;
            foreach (float previousDeltaTime in m_previousDeltaTimes)
            {
                duration += previousDeltaTime;
            }
            if (duration <= 0)
            {
                return;
            }
            Vector3 velocity = (currentPosition - m_previousPositions.Peek()) * (1 / duration);
            if (m_setVelocity != null)
            {
                m_setVelocity(m_id, velocity);
            }
            else
            {
                VoxSoundSystemFramework.SetActorVelocity(m_id, velocity.X, velocity.Y, velocity.Z);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            m_previousDeltaTimes.Clear();
            m_previousPositions.Clear();
            m_isValid = false;
        }

        public int AverageFrameCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_averageFrameCount = value; }
        }

        /// <summary>
        /// Queue keeps the stored per-frame values in arrival order, so the oldest frame is always
        /// the first one dequeued.
        /// </summary>
        Queue<float> m_previousDeltaTimes;
        bool m_isValid;
        int m_averageFrameCount;
        Queue<Vector3> m_previousPositions;
        ulong m_id;
        GameObject m_gameObject;
        Action<ulong, Vector3> m_setVelocity;
    }
}
