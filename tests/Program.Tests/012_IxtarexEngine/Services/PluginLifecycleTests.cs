/*
 * Drives iOSPluginManager's callbacks without a device. The override for the handler's construct
 * entry keeps the became-active and open-URL function pointers in static fields. The test then
 * calls them directly, as the app delegate would, with application handle 7. It checks that only
 * the plugin still added records them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Program.Tests.Physics;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// The plugin manager hands the app delegate its callbacks; what the app delegate then reports
	/// (the app became active, a URL was opened) reaches each plugin added, and no longer one
	/// removed.
	/// </summary>
	public class PluginLifecycleTests
	{
		const string Entry = "iOSPluginHandler_Construct";
		static IntPtr becameActive;
		static IntPtr openedUrl;

		class Recorder : iOSPlugin
		{
			/// <summary>
			/// Each callback appends one line, so the list shows the order and arguments the
			/// manager forwarded.
			/// </summary>
			public readonly List<string> Seen = new List<string>();
			public override void ApplicationDidBecomeActive(IntPtr application) { Seen.Add("active " + application); }
			public override void OpenURL(IntPtr application, string url, string sourceApplication, IntPtr annotation) { Seen.Add(url + " from " + sourceApplication); }
		}

		public PluginLifecycleTests()
		{
			Stubs.NativeStandIn.Map(typeof(MainLoop).Assembly);
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvCdecl) })]
		static IntPtr Construct(IntPtr launched, IntPtr activity, IntPtr token, IntPtr notification, IntPtr active, IntPtr url, IntPtr log)
		{
			becameActive = active;
			openedUrl = url;
			// Returns handle 1; the test only uses the two callback pointers kept above.
			return new IntPtr(1);
		}

		[Fact]
		public unsafe void WhatTheAppDelegateReportsReachesThePluginsAdded()
		{
			StandInOverrides.Set(Entry, (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>)&Construct);
			var added = new Recorder();
			var removed = new Recorder();
			// UTF-8 copies that are passed the way native code would pass them, freed in finally.
			IntPtr url = Marshal.StringToCoTaskMemUTF8("game://level/12");
			IntPtr source = Marshal.StringToCoTaskMemUTF8("mail");
			try
			{
				iOSPluginManager.Instance.AddPlugin(added);
				iOSPluginManager.Instance.AddPlugin(removed);
				// Removing this plugin before the callbacks fire is why its list must stay empty.
				iOSPluginManager.Instance.RemovePlugin(removed);

				((delegate* unmanaged[Cdecl]<IntPtr, void>)becameActive)(new IntPtr(7));
				((delegate* unmanaged[Cdecl]<IntPtr, IntPtr, IntPtr, IntPtr, void>)openedUrl)(new IntPtr(7), url, source, IntPtr.Zero);

				Assert.Equal(new[] { "active 7", "game://level/12 from mail" }, added.Seen);
				Assert.Empty(removed.Seen);
			}
			finally
			{
				// Takes the remaining plugin off the shared manager instance so it does not carry
				// over into other tests.
				iOSPluginManager.Instance.RemovePlugin(added);
				StandInOverrides.Set(Entry, IntPtr.Zero);
				Marshal.FreeCoTaskMem(url);
				Marshal.FreeCoTaskMem(source);
			}
		}
	}
}
