// Joins the online services' stand-ins (CloudSaveStandIn, HestiaStorageStandIn) to the native
// core's stand-in: each of their entries replaces the generated one of the same name, through the
// native stand-in's export standin_set_override(const char* entry, void* function).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Stubs.Online
{
	public static unsafe class OnlineStandIns
	{
		/// <summary>
		/// Registers every entry with the native stand-in beside the program (NativeStandIn.FileName);
		/// false when that library is not there or offers no overrides, and then the generic entries
		/// answer. Call it before the program's first call to the online services.
		/// </summary>
		public static bool Install()
		{
			IntPtr nativeLibrary;
			string path = Path.Combine(AppContext.BaseDirectory, NativeStandIn.FileName);
			if (!NativeLibrary.TryLoad(path, out nativeLibrary))
				return false;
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
