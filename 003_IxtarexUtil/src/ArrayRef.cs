/*
 * A struct view into an array that starts at a base index. Writes through the indexer land at
 * baseIndex plus the given offset. Two views are equal when they hold the same array reference and
 * the same base index.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    public partial struct ArrayRef<T> : IEquatable<ArrayRef<T>>
    {
        int baseIndex;
        T[] array;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArrayRef(T[] array, int index = 0)
        {
            this.array = array;
            baseIndex = index;
        }
        /// <summary>
        /// The offset is relative to baseIndex: with baseIndex 3, this[2] writes array[5]. A sum
        /// outside the array throws from the array access.
        /// </summary>
        public T this[int index] { [MethodImpl(MethodImplOptions.NoInlining)] set { array[baseIndex + index] = value; } }
        public bool IsValid { [MethodImpl(MethodImplOptions.NoInlining)] get { return array != null; } }
        public T[] Array { [MethodImpl(MethodImplOptions.NoInlining)] get { return array; } }
        public int Index { [MethodImpl(MethodImplOptions.NoInlining)] get { return baseIndex; } }

        /// <summary>
        /// Two views are equal when they start at the same place of the same array.
        /// </summary>
        public bool Equals(ArrayRef<T> other)
        {
            return array == other.array && baseIndex == other.baseIndex;
        }

        public override bool Equals(object obj)
        {
            return obj is ArrayRef<T> && Equals((ArrayRef<T>)obj);
        }

        public override int GetHashCode()
        {
            // XOR of the array's hash and baseIndex; a null array hashes as baseIndex alone.
            return (array == null ? 0 : array.GetHashCode()) ^ baseIndex;
        }
    }
}
