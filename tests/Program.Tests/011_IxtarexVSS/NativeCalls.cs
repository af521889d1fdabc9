using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Program.Tests.Physics;

namespace Program.Tests.VSS
{
	/// <summary>
	/// Records what the sound front hands the native sound system: the actions it starts (with the
	/// GUID it sends and the actor), the variables and states it sets, the actors' velocities, the user parameters it sets and the banks it unloads, by putting recorders in place of those
	/// entries of the native stand-in until Dispose.
	/// </summary>
	internal sealed unsafe class NativeCalls : IDisposable
	{
		static readonly List<string> calls = new List<string>();

		/// <summary>
		/// These names match the Set calls in the constructor index by index, and Dispose resets
		/// all of them.
		/// </summary>
		static readonly string[] entries = { "VoxSoundSystemFramework_StartAction", "VoxSoundSystemFramework_UnloadDataBank", "VoxSoundSystemFramework_SetVariable0", "VoxSoundSystemFramework_SetActorVelocity", "VoxSoundSystemFramework_SetVariable1", "VoxSoundSystemFramework_SetUserParameter" };

		public NativeCalls()
		{
			lock (calls)
				calls.Clear();
			StandInOverrides.Set(entries[0], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, ulong, ulong>)&StartAction);
			StandInOverrides.Set(entries[1], (IntPtr)(delegate* unmanaged[Cdecl]<uint, void>)&UnloadDataBank);
			StandInOverrides.Set(entries[2], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, float, ulong, void>)&SetVariable);
			StandInOverrides.Set(entries[3], (IntPtr)(delegate* unmanaged[Cdecl]<ulong, float, float, float, void>)&SetActorVelocity);
			StandInOverrides.Set(entries[4], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, ulong, void>)&SetState);
			StandInOverrides.Set(entries[5], (IntPtr)(delegate* unmanaged[Cdecl]<int, int, IntPtr, void>)&SetUserParameter);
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
				StandInOverrides.Set(entry, IntPtr.Zero);
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static ulong StartAction(IntPtr actionGuid, ulong actorId)
		{
			lock (calls)
				calls.Add("start " + Marshal.PtrToStringAnsi(actionGuid) + " on " + actorId);
			return 0;
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void SetVariable(IntPtr label, float value, ulong objectId)
		{
			lock (calls)
				calls.Add("set " + Marshal.PtrToStringAnsi(label) + "=" + value.ToString(System.Globalization.CultureInfo.InvariantCulture) + " on " + objectId);
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void SetState(IntPtr stateSet, IntPtr state, ulong objectId)
		{
			lock (calls)
				calls.Add("state " + Marshal.PtrToStringAnsi(stateSet) + "=" + Marshal.PtrToStringAnsi(state) + " on " + objectId);
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void SetUserParameter(int definition, int type, IntPtr value)
		{
			lock (calls)
				calls.Add("parameter " + (Ixtarex.VSS.VssUserParameterDefinition)definition + "=" + Marshal.PtrToStringAnsi(value));
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void SetActorVelocity(ulong actorId, float x, float y, float z)
		{
			lock (calls)
				calls.Add("velocity " + x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " on " + actorId);
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void UnloadDataBank(uint bankId)
		{
			lock (calls)
				calls.Add("unload " + bankId);
		}
	}
}
