using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Program.Tests.VSS
{
	/// <summary>
	/// Records what the sound front hands the native sound system: the actions it starts (with the
	/// GUID it sends and the actor) and the banks it unloads, by putting recorders in place of those
	/// entries of the native stand-in (its standin_set_override) until Dispose.
	/// </summary>
	internal sealed unsafe class NativeCalls : IDisposable
	{
		static readonly List<string> calls = new List<string>();

		static readonly string[] entries = { "VoxSoundSystemFramework_StartAction", "VoxSoundSystemFramework_UnloadDataBank" };

		readonly delegate* unmanaged[Cdecl]<IntPtr, IntPtr, void> setOverride;

		public NativeCalls()
		{
			lock (calls)
				calls.Clear();
			IntPtr library = NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, Stubs.NativeStandIn.FileName));
			setOverride = (delegate* unmanaged[Cdecl]<IntPtr, IntPtr, void>)NativeLibrary.GetExport(library, "standin_set_override");
			Set(entries[0], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, ulong, ulong>)&StartAction);
			Set(entries[1], (IntPtr)(delegate* unmanaged[Cdecl]<uint, void>)&UnloadDataBank);
		}

		public List<string> Calls
		{
			get
			{
				lock (calls)
					return new List<string>(calls);
			}
		}

		public void Clear()
		{
			lock (calls)
				calls.Clear();
		}

		public void Dispose()
		{
			foreach (string entry in entries)
				Set(entry, IntPtr.Zero);
		}

		void Set(string entry, IntPtr function)
		{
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

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static ulong StartAction(IntPtr actionGuid, ulong actorId)
		{
			lock (calls)
				calls.Add("start " + Marshal.PtrToStringAnsi(actionGuid) + " on " + actorId);
			return 0;
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void UnloadDataBank(uint bankId)
		{
			lock (calls)
				calls.Add("unload " + bankId);
		}
	}
}
