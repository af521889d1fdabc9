// Stands in for the phone's cloud save service (iCloud documents) behind CaptainPlanet's cloud
// entries (CaptainPlanet_SaveCloudData, _LoadCloudData, _DeleteCloudData and their Register*
// callbacks): the "cloud" is a folder on this machine, one file per save name, and each result
// is handed to the callback that the program registered, as the service would. The folder never
// fills up, so the quota callback is never called.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Stubs.Online
{
	public static unsafe class CloudSaveStandIn
	{
		static IntPtr saveCallback;
		static IntPtr loadCallback;
		static IntPtr deleteCallback;

		/// <summary>
		/// The folder that holds the cloud files; by default Cloud/ in the user's data folder. A test
		/// may point it elsewhere.
		/// </summary>
		public static string Folder { get; set; } = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
			"Program", "Cloud");

		/// <summary>
		/// The entries this stand-in answers, by name, for OnlineStandIns.Install.
		/// </summary>
		public static IEnumerable<KeyValuePair<string, IntPtr>> Entries()
		{
			return new[]
			{
				Entry("CaptainPlanet_RegisterSaveCloudCallback", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, void>)&RegisterSaveCloudCallback),
				Entry("CaptainPlanet_RegisterLoadCloudCallback", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, void>)&RegisterLoadCloudCallback),
				Entry("CaptainPlanet_RegisterDeleteCloudCallback", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, void>)&RegisterDeleteCloudCallback),
				Entry("CaptainPlanet_SaveCloudData", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, IntPtr, void>)&SaveCloudData),
				Entry("CaptainPlanet_LoadCloudData", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, void>)&LoadCloudData),
				Entry("CaptainPlanet_DeleteCloudData", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, void>)&DeleteCloudData),
			};
		}

		static KeyValuePair<string, IntPtr> Entry(string name, IntPtr function)
		{
			return new KeyValuePair<string, IntPtr>(name, function);
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void RegisterSaveCloudCallback(IntPtr self, IntPtr callback)
		{
			saveCallback = callback;
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void RegisterLoadCloudCallback(IntPtr self, IntPtr callback)
		{
			loadCallback = callback;
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void RegisterDeleteCloudCallback(IntPtr self, IntPtr callback)
		{
			deleteCallback = callback;
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void SaveCloudData(IntPtr self, IntPtr filename, IntPtr fileData)
		{
			bool saved = TryFile(filename, path =>
			{
				Directory.CreateDirectory(Folder);
				File.WriteAllText(path, Marshal.PtrToStringUTF8(fileData) ?? "");
			});
			Answer(saveCallback, saved, filename, IntPtr.Zero);
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void LoadCloudData(IntPtr self, IntPtr filename)
		{
			string data = null;
			bool loaded = TryFile(filename, path => data = File.ReadAllText(path));
			IntPtr dataPtr = Marshal.StringToCoTaskMemUTF8(data);
			try
			{
				Answer(loadCallback, loaded, filename, dataPtr);
			}
			finally
			{
				Marshal.FreeCoTaskMem(dataPtr);
			}
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void DeleteCloudData(IntPtr self, IntPtr filename)
		{
			bool deleted = TryFile(filename, path =>
			{
				if (!File.Exists(path))
					throw new FileNotFoundException(path);
				File.Delete(path);
			});
			Answer(deleteCallback, deleted, filename, IntPtr.Zero);
		}

		/// <summary>
		/// Runs action on the file of that save name; false when the name is empty, names no file
		/// of its own, or the file system refuses.
		/// </summary>
		static bool TryFile(IntPtr filename, Action<string> action)
		{
			string name = Marshal.PtrToStringUTF8(filename);
			if (string.IsNullOrEmpty(name) || name != Path.GetFileName(name))
				return false;
			try
			{
				action(Path.Combine(Folder, name));
				return true;
			}
			catch (IOException)
			{
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
		}

		static void Answer(IntPtr callback, bool status, IntPtr filename, IntPtr data)
		{
			if (callback != IntPtr.Zero)
				((delegate* unmanaged[Cdecl]<byte, IntPtr, IntPtr, void>)callback)(status ? (byte)1 : (byte)0, filename, data);
		}
	}
}
