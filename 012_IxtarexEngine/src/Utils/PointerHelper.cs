using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine.Utils
{
	/// <summary>
	/// Native copies of managed strings, for the native calls that take text by address. Each
	/// pointer from PointerFromString is freed with Free once the call has returned.
	/// </summary>
	public static class PointerHelper
	{
		public static IntPtr PointerFromString(string value)
		{
			return value != null ? Marshal.StringToHGlobalAnsi(value) : IntPtr.Zero;
		}

		public static void Free(IntPtr pointer)
		{
			if (pointer != IntPtr.Zero)
				Marshal.FreeHGlobal(pointer);
		}
	}
}
