using System.Collections.Concurrent;

namespace Ixtarex.Engine
{
	internal static class Native
	{
		/// <summary>
		/// "__Internal" makes P/Invoke resolve symbols in the main executable, not a separate
		/// library.
		/// </summary>
		public const string DllName = "__Internal";

		/// <summary>
		/// A native copy of the string (UTF-8, zero-terminated) that stays valid until release.
		/// </summary>
		public static System.IntPtr strsave(string value)
		{
			return System.Runtime.InteropServices.Marshal.StringToCoTaskMemUTF8(value);
		}

		public static void release(System.IntPtr copy)
		{
			System.Runtime.InteropServices.Marshal.FreeCoTaskMem(copy);
		}
	}
}
