/*
 * Defines the exception raised for sequence errors; each constructor hands its message and
 * optional inner exception to the base Exception.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Exception thrown when there's an error while handling the sequence
    /// </summary>
    public class SequenceException : Exception
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SequenceException() : base() { }

        /// <summary>
        /// Leaving out inner passes null, so the exception then has no inner exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SequenceException(Block block, string message, Exception inner = null) : base(message, inner)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SequenceException(string message) : base(message) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SequenceException(string message, Exception inner) : base(message, inner) { }
    }
}
