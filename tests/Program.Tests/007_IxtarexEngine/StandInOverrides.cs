using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Program.Tests.Physics
{
	/// <summary>
	/// Puts a test's function in place of an entry of the native stand-in (its standin_set_override),
	/// so that the test answers or records that call as the native core would; IntPtr.Zero gives the
	/// entry back its own answer.
	/// </summary>
	internal static unsafe class StandInOverrides
	{
		static delegate* unmanaged[Cdecl]<IntPtr, IntPtr, void> setOverride;

		public static void Set(string entry, IntPtr function)
		{
			if (setOverride == null)
			{
				IntPtr library = NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, Stubs.NativeStandIn.FileName));
				setOverride = (delegate* unmanaged[Cdecl]<IntPtr, IntPtr, void>)NativeLibrary.GetExport(library, "standin_set_override");
			}
			IntPtr name = Marshal.StringToCoTaskMemUTF8(entry);
			try
			{
				setOverride(name, function);
			}
			finally
			{
				Marshal.FreeCoTaskMem(name);
			}
		}
	}
}
