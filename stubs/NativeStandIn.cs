// Stands in for the phone's linking of the native core into the app: maps the program's
// DllImport("__Internal") and DllImport("manhattan_2") to the native core's stand-in, the shared
// library that stubs/native builds next to the program (see stubs/native/Native.targets).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Stubs
{
	/// <summary>
	/// Resolves the native core's library names to the stand-in library. Call <see cref="Map"/>
	/// with an assembly before its first native call; calling it again is harmless.
	/// </summary>
	public static class NativeStandIn
	{
		static readonly HashSet<Assembly> mapped = new HashSet<Assembly>();
		static IntPtr library;

		/// <summary>The library names that the native core answers to.</summary>
		public static readonly string[] LibraryNames = { "__Internal", "manhattan_2" };

		/// <summary>The stand-in library's file name on this system.</summary>
		public static string FileName
		{
			get
			{
				if (OperatingSystem.IsMacOS())
					return "libNativeStandIn.dylib";
				if (OperatingSystem.IsWindows())
					return "NativeStandIn.dll";
				return "libNativeStandIn.so";
			}
		}

		/// <summary>
		/// Maps "__Internal" and "manhattan_2" in <paramref name="assembly"/> (and in this one) to
		/// the stand-in library.
		/// </summary>
		public static void Map(Assembly assembly)
		{
			lock (mapped)
			{
				foreach (Assembly target in new[] { assembly, typeof(NativeStandIn).Assembly })
				{
					if (target == null || !mapped.Add(target))
						continue;
					NativeLibrary.SetDllImportResolver(target, Resolve);
				}
			}
		}

		/// <summary>Ends the native frame loop after <paramref name="frames"/> frames (0: no limit).</summary>
		public static void SetFrameLimit(int frames)
		{
			StandIn_SetFrameLimit(frames);
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		static extern void StandIn_SetFrameLimit(int frames);

		static IntPtr Resolve(string libraryName, Assembly assembly, DllImportSearchPath? searchPath)
		{
			if (Array.IndexOf(LibraryNames, libraryName) < 0)
				return IntPtr.Zero;
			lock (mapped)
			{
				if (library == IntPtr.Zero)
					library = NativeLibrary.Load(Find(assembly));
				return library;
			}
		}

		/// <summary>The library beside the assembly, else in the application's folder.</summary>
		static string Find(Assembly assembly)
		{
			var folders = new List<string>();
			if (!string.IsNullOrEmpty(assembly.Location))
				folders.Add(Path.GetDirectoryName(assembly.Location));
			folders.Add(AppContext.BaseDirectory);
			foreach (string folder in folders)
			{
				string path = Path.Combine(folder, FileName);
				if (File.Exists(path))
					return path;
			}
			throw new DllNotFoundException("The native core's stand-in " + FileName + " is not in " + string.Join(" or ", folders) + "; build the program to make it.");
		}
	}
}
