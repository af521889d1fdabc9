/*
 * Pairs a success flag with an optional exception. The exception defaults to null, and
 * default(ResultWithException) holds false and null.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public struct ResultWithException
    {
        private readonly bool result;

        private readonly Exception exception;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResultWithException(bool result, Exception exception = null)
        {
            this.result = result;
            this.exception = exception;
        }

        public bool Result { [MethodImpl(MethodImplOptions.NoInlining)] get { return result; } }

        public Exception Exception { [MethodImpl(MethodImplOptions.NoInlining)] get { return exception; } }
    }
}
