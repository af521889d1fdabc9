/*
 * Singleton that fans native iOS application-delegate callbacks out to every registered iOSPlugin.
 * Its private constructor stores each static callback method in a static delegate field, then
 * passes those fields to ConstructNative, so native code calls back into the static dispatch
 * methods. The plugin set is static and shared by those methods; null plugins are ignored and the
 * HashSet drops duplicates, so each plugin gets an event once. The order in which plugins are
 * called is not defined.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public class iOSPluginManager : iOSPluginHandler
	{
		/// <summary>
		/// Lazy&lt;T&gt; builds the instance on the first read of Instance with thread-safe
		/// initialization by default, so the native hookup in the constructor runs once.
		/// </summary>
		private static readonly Lazy<iOSPluginManager> instance = new Lazy<iOSPluginManager>(() => new iOSPluginManager());

		[MethodImpl(MethodImplOptions.NoInlining)]
		private iOSPluginManager()
        {
            // The setters must run before ConstructNative, which reads the static fields they
            // fill; passed before them, those fields would still be null.
            SetDidFinishLaunchingWithOptions(DidFinishLaunchingWithOptions);
            SetContinueUserActivity(ContinueUserActivity);
            SetDidRegisterForRemoteNotificationsWithDeviceToken(DidRegisterForRemoteNotificationsWithDeviceToken);
            SetDidReceiveRemoteNotification(DidReceiveRemoteNotification);
            SetApplicationDidBecomeActive(ApplicationDidBecomeActive);
            SetOpenURL(OpenURL);
            SetLog(Log);
            ConstructNative(OnDidFinishLaunchingWithOptionsDelegate, OnContinueUserActivityDelegate, OnDidRegisterForRemoteNotificationsWithDeviceTokenDelegate, OnDidReceiveRemoteNotificationDelegate, OnApplicationDidBecomeActiveDelegate, OnOpenURLDelegate, OnLogDelegate);
        }

        /// <summary>
        /// Each setter keeps its callback in a static field, so the delegate handed to native code
        /// stays reachable for as long as native code may call it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetDidFinishLaunchingWithOptions(OnDidFinishLaunchingWithOptions callback) { OnDidFinishLaunchingWithOptionsDelegate = callback; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetContinueUserActivity(OnContinueUserActivity callback) { OnContinueUserActivityDelegate = callback; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetDidRegisterForRemoteNotificationsWithDeviceToken(OnDidRegisterForRemoteNotificationsWithDeviceToken callback) { OnDidRegisterForRemoteNotificationsWithDeviceTokenDelegate = callback; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetDidReceiveRemoteNotification(OnDidReceiveRemoteNotification callback) { OnDidReceiveRemoteNotificationDelegate = callback; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetApplicationDidBecomeActive(OnApplicationDidBecomeActive callback) { OnApplicationDidBecomeActiveDelegate = callback; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetOpenURL(OnOpenURL callback) { OnOpenURLDelegate = callback; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetLog(OnLog callback) { OnLogDelegate = callback; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPlugin(iOSPlugin plugin)
        {
            // Null is ignored; a plugin already in the set is not added twice.
            if (plugin == null)
                return;

            plugins.Add(plugin);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemovePlugin(iOSPlugin plugin)
        {
            if (plugin == null)
                return;

            plugins.Remove(plugin);
        }

		/// <summary>
		/// Native code calls this static method through the delegate stored above; it forwards the
		/// raw handles unchanged to each plugin.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        [Manhattan.MonoPInvokeCallback(typeof(OnDidFinishLaunchingWithOptions))]
        static private void DidFinishLaunchingWithOptions(IntPtr application, IntPtr launchOptions)
        {
            // Plugins must not be added or removed from inside a callback: changing the HashSet
            // during this foreach makes the enumeration throw.
            foreach(iOSPlugin plugin in plugins)
            {
                plugin.DidFinishLaunchingWithOptions(application, launchOptions);
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        [Manhattan.MonoPInvokeCallback(typeof(OnContinueUserActivity))]
        static private void ContinueUserActivity(IntPtr application, IntPtr userActivity, IntPtr restorationHandler)
        {
            foreach (iOSPlugin plugin in plugins)
            {
                plugin.ContinueUserActivity(application, userActivity, restorationHandler);
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        [Manhattan.MonoPInvokeCallback(typeof(OnDidRegisterForRemoteNotificationsWithDeviceToken))]
        static private void DidRegisterForRemoteNotificationsWithDeviceToken(IntPtr application, IntPtr deviceToken)
        {
            foreach (iOSPlugin plugin in plugins)
            {
                plugin.DidRegisterForRemoteNotificationsWithDeviceToken(application, deviceToken);
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        [Manhattan.MonoPInvokeCallback(typeof(OnDidReceiveRemoteNotification))]
        static private void DidReceiveRemoteNotification(IntPtr application, IntPtr userInfo, IntPtr completionHandler)
        {
            foreach (iOSPlugin plugin in plugins)
            {
                plugin.DidReceiveRemoteNotification(application, userInfo, completionHandler);
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        [Manhattan.MonoPInvokeCallback(typeof(OnApplicationDidBecomeActive))]
        static private void ApplicationDidBecomeActive(IntPtr application)
        {
            foreach (iOSPlugin plugin in plugins)
            {
                plugin.ApplicationDidBecomeActive(application);
            }
        }

		/// <summary>
		/// The strings and the annotation handle go to each plugin exactly as received.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        [Manhattan.MonoPInvokeCallback(typeof(OnOpenURL))]
        static private void OpenURL(IntPtr application, string url, string sourceApplication, IntPtr annotation)
        {
            foreach (iOSPlugin plugin in plugins)
            {
                plugin.OpenURL(application, url, sourceApplication, annotation);
            }
		}

		/// <summary>
		/// The format string and native argument-list handle go to every plugin untouched; nothing
		/// is formatted here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(OnLog))]
		static private void Log(string format, IntPtr valist)
		{
			foreach (iOSPlugin plugin in plugins)
			{
				plugin.Log(format, valist);
			}
		}

		/// <summary>
		/// An explicit static constructor keeps the type from being marked beforefieldinit, so the
		/// static fields are initialized when the type is first used.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        static iOSPluginManager()
        {
        }

        /// <summary>
        /// Reading Instance is what creates the manager and registers the callbacks with native
        /// code.
        /// </summary>
        public static iOSPluginManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return instance.Value; }
        }

        // Callback delegates
        static OnDidFinishLaunchingWithOptions OnDidFinishLaunchingWithOptionsDelegate;
        static OnContinueUserActivity OnContinueUserActivityDelegate;
        static OnDidRegisterForRemoteNotificationsWithDeviceToken OnDidRegisterForRemoteNotificationsWithDeviceTokenDelegate;
        static OnDidReceiveRemoteNotification OnDidReceiveRemoteNotificationDelegate;
        static OnApplicationDidBecomeActive OnApplicationDidBecomeActiveDelegate;
        static OnOpenURL OnOpenURLDelegate;
        static OnLog OnLogDelegate;

        /// <summary>
        /// Shared by all dispatch methods; with no plugins each callback does nothing.
        /// </summary>
        static HashSet<iOSPlugin> plugins = new HashSet<iOSPlugin>();
    }
}
