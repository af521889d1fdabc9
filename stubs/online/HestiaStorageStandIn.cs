// Stands in for the CRM library's Hestia storage (HestiaStorage_LoadDecryptedData_private and
// HestiaStorage_EncryptAndSaveData_private): the configs are kept as files in a folder on this
// machine, unencrypted, since the encryption belongs to the library that is not here. A saved
// config reads back as it was written; a missing one reads as nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Stubs.Online
{
	public static unsafe class HestiaStorageStandIn
	{
		/// <summary>
		/// The folder that holds the configs; by default Hestia/ in the user's data folder. A test may
		/// point it elsewhere.
		/// </summary>
		public static string Folder { get; set; } = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
			"Program", "Hestia");

		static IntPtr loaded;

		public static IEnumerable<KeyValuePair<string, IntPtr>> Entries()
		{
			return new[]
			{
				new KeyValuePair<string, IntPtr>("HestiaStorage_LoadDecryptedData_private",
					(IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, byte, IntPtr>)&LoadDecryptedData),
				new KeyValuePair<string, IntPtr>("HestiaStorage_EncryptAndSaveData_private",
					(IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, IntPtr, byte>)&EncryptAndSaveData),
			};
		}

		/// <summary>
		/// The config's text, kept by the stand-in until the next load (the caller does not free it);
		/// IntPtr.Zero when there is no such config.
		/// </summary>
		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static IntPtr LoadDecryptedData(IntPtr self, IntPtr filename, byte fallbackOnFail)
		{
			string path = PathOf(filename);
			Marshal.FreeCoTaskMem(loaded);
			loaded = IntPtr.Zero;
			if (path != null && File.Exists(path))
				loaded = Marshal.StringToCoTaskMemUTF8(File.ReadAllText(path));
			return loaded;
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static byte EncryptAndSaveData(IntPtr self, IntPtr filename, IntPtr jsonStr)
		{
			string path = PathOf(filename);
			if (path == null)
				return 0;
			try
			{
				Directory.CreateDirectory(Folder);
				File.WriteAllText(path, Marshal.PtrToStringUTF8(jsonStr) ?? "");
				return 1;
			}
			catch (IOException)
			{
				return 0;
			}
		}

		static string PathOf(IntPtr filename)
		{
			string name = Marshal.PtrToStringUTF8(filename);
			if (string.IsNullOrEmpty(name) || name != Path.GetFileName(name))
				return null;
			return Path.Combine(Folder, name);
		}
	}
}
