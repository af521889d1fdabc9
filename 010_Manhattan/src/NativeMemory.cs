using System.Text;

namespace Manhattan
{
    /// <summary>
    /// Rules for memory shared with native code: returned strings stay owned by native code, and
    /// string buffers grow until a result fits.
    /// </summary>
    internal static class NativeMemory
    {
        internal const bool CanFreeString = false;
        internal const int kMinBufferCapacity = 256;

        [System.ThreadStatic]
        internal static StringBuilder lastCachedBuffer;

        /// <summary>
        /// Twice the capacity of the last buffer, at least kMinBufferCapacity, so each retry of a
        /// filled buffer asks for a larger one.
        /// </summary>
        internal static int bufferCapacity
        {
            get { return System.Math.Max(kMinBufferCapacity, lastCachedBuffer == null ? 0 : lastCachedBuffer.Capacity * 2); }
        }
    }
}
