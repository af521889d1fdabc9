// Joins the online services' stand-ins (CloudSaveStandIn, HestiaStorageStandIn) to the native
// core's stand-in: each of their entries replaces the generated one of the same name, through the
// native stand-in's export standin_set_override(const char* entry, void* function).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Stubs.Online
{
	public static unsafe class OnlineStandIns
	{
		/// <summary>
		/// Registers every entry with the loaded native stand-in; false when that library offers no
		/// overrides, and then the generic entries answer.
		/// </summary>
		public static bool Install(IntPtr nativeLibrary)
		{
			IntPtr setOverride;
			if (!NativeLibrary.TryGetExport(nativeLibrary, "standin_set_override", out setOverride))
				return false;
			foreach (KeyValuePair<string, IntPtr> entry in CloudSaveStandIn.Entries().Concat(HestiaStorageStandIn.Entries()))
			{
				IntPtr name = Marshal.StringToCoTaskMemUTF8(entry.Key);
				try
				{
					((delegate* unmanaged[Cdecl]<IntPtr, IntPtr, void>)setOverride)(name, entry.Value);
				}
				finally
				{
					Marshal.FreeCoTaskMem(name);
				}
			}
			return true;
		}
	}
}
