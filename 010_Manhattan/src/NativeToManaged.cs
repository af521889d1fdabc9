using System;
using System.Text;

namespace Manhattan
{
    /// <summary>
    /// Copies strings that native code returns into managed strings.
    /// </summary>
    internal static class NativeToManaged
    {
        /// <summary>
        /// Reads a zero-terminated string in the given encoding; a zero pointer gives null. When
        /// i_canFree is true the native buffer is released after the copy.
        /// </summary>
        internal static unsafe string ManagedStringFromOptionalTerminatedUTF8(IntPtr i_string, Encoding i_encoding, bool i_canFree)
        {
            if (i_string == IntPtr.Zero)
            {
                return null;
            }
            byte* bytes = (byte*)i_string;
            int length = 0;
            while (bytes[length] != 0)
            {
                length++;
            }
            string result = i_encoding.GetString(bytes, length);
            if (i_canFree)
            {
                System.Runtime.InteropServices.NativeMemory.Free(bytes);
            }
            return result;
        }
    }
}
