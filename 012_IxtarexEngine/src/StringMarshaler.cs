using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Copies managed strings into native memory as zero-terminated UTF-8 for the native calls
	/// that take text by address, and frees the copies once the call has returned.
	/// </summary>
	public class StringMarshaler
	{
		public static readonly StringMarshaler Instance = new StringMarshaler();

		/// <summary>
		/// A native copy of value, or IntPtr.Zero for null; free it with CleanUpNativeData.
		/// </summary>
		public IntPtr ConvertManagedToNative(string value)
		{
			return value == null ? IntPtr.Zero : Marshal.StringToCoTaskMemUTF8(value);
		}

		public void CleanUpNativeData(IntPtr pNativeData)
		{
			if (pNativeData != IntPtr.Zero)
				Marshal.FreeCoTaskMem(pNativeData);
		}
	}
}
