/*
 * Calls InstallationStrategy's private static callbacks by reflection, passing a pointer made from
 * a weak GCHandle as native code does. The events must reach the overrides of the strategy behind
 * that handle, each with a context that wraps the event pointer. A zero handle, or one whose
 * target has been cleared, makes the event do nothing. The strong-handle callback returns a handle
 * that holds the strategy, or zero when there is no strategy.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Manhattan;
using Xunit;

namespace Program.Tests.Manhattan
{
	/// <summary>
	/// How the installation strategy's callbacks find their strategy through the weak handle that
	/// native code passes back, as native code calls them during an installation.
	/// </summary>
	public class InstallationStrategyTests
	{
		class RecordingStrategy : DefaultInstallationStrategy
		{
			public AssetReadyForDownloadContext ReadyForDownload;
			public AssetInstalledContext Installed;

			public RecordingStrategy() : base((IntPtr)0x40)
			{
			}

			public override void OnReadyForDownload(AssetReadyForDownloadContext i_context)
			{
				ReadyForDownload = i_context;
			}

			public override void OnInstalled(AssetInstalledContext i_context)
			{
				Installed = i_context;
			}
		}

		static object Call(string name, params object[] args)
		{
			return typeof(InstallationStrategy).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
		}

		static IntPtr ContextSelf(AssetContext context)
		{
			// Reads the context's private self field, which holds the native pointer the callback
			// wrapped.
			return (IntPtr)typeof(AssetContext).GetField("self", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(context);
		}

		[Fact]
		public void EventsReachTheLiveStrategyWithTheirContextAndAreDroppedOtherwise()
		{
			var strategy = new RecordingStrategy();
			GCHandle weak = GCHandle.Alloc(strategy, GCHandleType.Weak);
			try
			{
				IntPtr weakPtr = GCHandle.ToIntPtr(weak);
				Call("Static_OnReadyForDownload", weakPtr, (IntPtr)0x51);
				Call("Static_OnInstalled", weakPtr, (IntPtr)0x52);
				Assert.Equal((IntPtr)0x51, ContextSelf(strategy.ReadyForDownload));
				Assert.Equal((IntPtr)0x52, ContextSelf(strategy.Installed));

				// A zero handle is ignored, and so is a handle whose strategy is gone.
				strategy.Installed = null;
				Call("Static_OnInstalled", IntPtr.Zero, (IntPtr)0x53);
				Assert.Null(strategy.Installed);
				// Setting Target to null makes the handle act as though the strategy had been
				// collected, without waiting for the garbage collector.
				weak.Target = null;
				Call("Static_OnInstalled", weakPtr, (IntPtr)0x54);
				Assert.Null(strategy.Installed);
			}
			finally
			{
				weak.Free();
			}
		}

		[Fact]
		public void StrongHandleKeepsTheStrategyUntilFreedAndAGoneStrategyGivesNone()
		{
			var strategy = new RecordingStrategy();
			GCHandle weak = GCHandle.Alloc(strategy, GCHandleType.Weak);
			try
			{
				// Static_AllocStrongGCHandle turns the weak handle into a new normal handle to the
				// same strategy. Static_FreeGCHandle then frees it, and it also takes zero without
				// throwing.
				IntPtr strong = (IntPtr)Call("Static_AllocStrongGCHandle", GCHandle.ToIntPtr(weak));
				Assert.Same(strategy, GCHandle.FromIntPtr(strong).Target);
				Call("Static_FreeGCHandle", strong);
				Call("Static_FreeGCHandle", IntPtr.Zero);

				weak.Target = null;
				Assert.Equal(IntPtr.Zero, (IntPtr)Call("Static_AllocStrongGCHandle", GCHandle.ToIntPtr(weak)));
				Assert.Equal(IntPtr.Zero, (IntPtr)Call("Static_AllocStrongGCHandle", IntPtr.Zero));
			}
			finally
			{
				weak.Free();
			}
		}
	}
}
