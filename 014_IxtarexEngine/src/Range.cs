/*
 * Pairs a minimum and a maximum of any type T; the IRange members let code holding only the
 * interface set either bound as an object, which is cast to T when assigned.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine {
    public partial struct Range<T> : IRange
    {
        public T Min;
        public T Max;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Range(T min, T max)
        {
            Min = min;
            Max = max;
        }
        object IRange.Min { [MethodImpl(MethodImplOptions.NoInlining)] set { Min = (T)value; } }
        object IRange.Max { [MethodImpl(MethodImplOptions.NoInlining)] set { Max = (T)value; } }
    };
}
