/*
 * Models a float that moves from a start value to an end value over a duration, with a start delay
 * and a Smoothing choice, None or Quadratic, for each end. Value reads the current state: once the
 * current time reaches the duration it returns the end value exactly. Before that it passes start
 * value, end value, start delay and current time to the transition delegate, which computes the
 * in-between value.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public class Transition
    {
        public enum Smoothing
        {
            None,
            Quadratic,
        };

        private Smoothing easeIn;
        private Smoothing easeOut;
        private float duration;
        private float startValue;
        private float endValue;
        private float startDelay;
        private float _currentTime;

        private Func<float, float, float, float, float> transition;

        public Smoothing EaseIn { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public Smoothing EaseOut { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public float Duration { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public float StartValue { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public float EndValue { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public float StartDelay { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        public float CurrentTime { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        public bool IsDone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A duration of zero or less counts as done at time zero; a NaN time is never
                // done, because every comparison with NaN is false.
                return _currentTime >= duration;
            }
        }

        public float Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (IsDone)
                    return endValue;

                // The delegate receives the start delay along with the time, so any delay handling
                // happens inside it.
                return transition(startValue, endValue, startDelay, _currentTime);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Transition(
            float duration = 1.0f,
            float startValue = 0.0f,
            float endValue = 1.0f,
            Smoothing easeIn = Smoothing.None,
            Smoothing easeOut = Smoothing.None,
            float startDelay = 0.0f
            )
        {
        }
    };
}
