using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    public partial struct ArrayRef<T> : IEquatable<ArrayRef<T>>
    {
        /// <summary>
        /// The view is the pair of array and baseIndex, an offset into it.
        /// </summary>
        int baseIndex;
        T[] array;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArrayRef(T[] array, int index = 0)
        {
            // No null or bounds check is made here; a null array is accepted and reported through
            // IsValid.
            this.array = array;
            baseIndex = index;
        }
        public T this[int index] { [MethodImpl(MethodImplOptions.NoInlining)] set {} }
        public bool IsValid { [MethodImpl(MethodImplOptions.NoInlining)] get { return array != null; } }
        public T[] Array { [MethodImpl(MethodImplOptions.NoInlining)] get { return array; } }
        public int Index { [MethodImpl(MethodImplOptions.NoInlining)] get { return baseIndex; } }
    }
}
