/*
 * Base class for iOS application-delegate plugins. Every callback is a virtual no-op, so a
 * subclass overrides only the events it needs and receives them after iOSPluginManager.AddPlugin
 * registers it. Native objects arrive as raw IntPtr handles, and Dispose does nothing here.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public class iOSPlugin : IDisposable
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public iOSPlugin()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void DidFinishLaunchingWithOptions(IntPtr application, IntPtr launchOptions)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void ContinueUserActivity(IntPtr application, IntPtr userActivity, IntPtr restorationHandler)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void DidRegisterForRemoteNotificationsWithDeviceToken(IntPtr application, IntPtr deviceToken)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void DidReceiveRemoteNotification(IntPtr application, IntPtr userInfo, IntPtr completionHandler)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void ApplicationDidBecomeActive(IntPtr application)
		{
		}

		// Open URL
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OpenURL(IntPtr application, string url, string sourceApplication, IntPtr annotation)
		{
		}

		// Log
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Log(string format, IntPtr valist)
		{
		}

		/// <summary>
		/// Read from the manager singleton, so the first access creates the manager and hooks its
		/// native callbacks.
		/// </summary>
		public IntPtr AppDelegate { [MethodImpl(MethodImplOptions.NoInlining)]get { return iOSPluginManager.Instance.AppDelegate; } }
	}
}
