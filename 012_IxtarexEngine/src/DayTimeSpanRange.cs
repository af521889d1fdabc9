/*
 * Holds a minimum and a maximum TimeSpan and reports their difference. The day variant rejects any
 * bound longer than one day.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public class TimeSpanRange
    {
        private TimeSpan _Min;
        private TimeSpan _Max;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TimeSpanRange()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TimeSpanRange(TimeSpan min, TimeSpan max)
        {
            // Assigns through the virtual setters, so a derived class's checks already run during
            // construction.
            Min = min;
            Max = max;
        }

        /// <summary>
        /// The result is not clamped: Min 08:00 and Max 17:30 give 09:30, while Min above Max gives
        /// a negative span. With the parameterless constructor both bounds are zero.
        /// </summary>
        public TimeSpan Duration { [MethodImpl(MethodImplOptions.NoInlining)] get { return _Max - _Min; } }

        public virtual TimeSpan Min { [MethodImpl(MethodImplOptions.NoInlining)] set { _Min = value; } }

        public virtual TimeSpan Max { [MethodImpl(MethodImplOptions.NoInlining)] set { _Max = value; } }
    }

    public class DayTimeSpanRange : TimeSpanRange
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DayTimeSpanRange()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DayTimeSpanRange(TimeSpan min, TimeSpan max) : base(min, max)
        {
        }

        /// <summary>
        /// Exactly one day passes, since the test is strictly greater than; negative values are not
        /// rejected.
        /// </summary>
        public override TimeSpan Min { [MethodImpl(MethodImplOptions.NoInlining)] set { if (value > TimeSpan.FromDays(1)) throw new ArgumentException("Day time span range min () should be a time span value less than an entire day", "Min"); else base.Min = value; } }

        public override TimeSpan Max { [MethodImpl(MethodImplOptions.NoInlining)] set { if (value > TimeSpan.FromDays(1)) throw new ArgumentException("Day time span range max () should be a time span value less than an entire day", "Max"); else base.Max = value; } }
    }
}
