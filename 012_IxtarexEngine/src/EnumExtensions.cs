/*
 * Lazily yields each element of an array cast to T; an element that is not a T throws
 * InvalidCastException when it is reached.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Enum extensions class
    /// </summary>
    public static class EnumExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<T> CreateList<T>(this Array a)
        {
            foreach (T str in a)
            {
                yield return str;
            }
        }
    }
}
