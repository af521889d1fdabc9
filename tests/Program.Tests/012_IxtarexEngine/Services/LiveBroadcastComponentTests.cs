/*
 * Checks that a LiveBroadcastComponent that built its native object through ConstructNative passes
 * that same pointer to the native destructor when disposed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Program.Tests.Physics;
using Xunit;

namespace Program.Tests.Services
{
	/// <summary>
	/// A live broadcast component that constructs its native object owns it.
	/// </summary>
	public unsafe class LiveBroadcastComponentTests
	{
		/// <summary>
		/// Static and locked because the UnmanagedCallersOnly Destruct callback cannot capture
		/// state.
		/// </summary>
		static readonly List<IntPtr> destroyed = new List<IntPtr>();

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void Destruct(IntPtr self)
		{
			lock (destroyed)
				destroyed.Add(self);
		}

		/// <summary>
		/// Calls ConstructNative itself, so the component is the one that constructed its native
		/// object.
		/// </summary>
		class Broadcast : LiveBroadcastComponent
		{
			public Broadcast(int instanceId)
			{
				ConstructNative(instanceId);
			}
		}

		public LiveBroadcastComponentTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		[Fact]
		public void DisposingTheComponentDestroysTheNativeObjectItConstructed()
		{
			StandInOverrides.Set("LiveBroadcastComponent_Destruct", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, void>)&Destruct);
			try
			{
				var broadcast = new Broadcast(1);
				IntPtr native = ((INativeReference)broadcast).Self;

				broadcast.Dispose();

				// A zero pointer would make the Contains check below prove nothing.
				Assert.NotEqual(IntPtr.Zero, native);
				lock (destroyed)
					Assert.Contains(native, destroyed);
			}
			finally
			{
				StandInOverrides.Set("LiveBroadcastComponent_Destruct", IntPtr.Zero);
			}
		}
	}
}
