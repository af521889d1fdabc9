/*
 * Defines an exception type for graphics errors with the usual constructors, including the
 * protected serialization one that a [Serializable] exception needs to be rebuilt from
 * SerializationInfo.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;

    [Serializable]
    public class GraphicsException : Exception
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GraphicsException()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GraphicsException(string message) : base(message)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GraphicsException(string message, Exception inner) : base(message, inner)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected GraphicsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
