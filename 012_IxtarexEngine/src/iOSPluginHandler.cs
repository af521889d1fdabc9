/*
 * Wraps a native host object that forwards application lifecycle events (launch, user activity,
 * remote notification registration and delivery, becoming active, URL opening) and log output to
 * managed callbacks. A subclass supplies one delegate per event to ConstructNative, which creates
 * the native object with all seven and stores its handle through InitSelf; the public constructor
 * itself creates nothing. AppDelegate asks the native object for the host's application delegate
 * pointer each time it is read. Disposal runs the Disposing handlers, destroys the native object
 * when it is owned, and zeroes the handle.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    public class iOSPluginHandler : IDisposable, INativeReference
    {
        public delegate void OnApplicationDidBecomeActive(IntPtr application);

        public delegate void OnContinueUserActivity(IntPtr application, IntPtr userActivity, IntPtr restorationHandler);

        public delegate void OnDidFinishLaunchingWithOptions(IntPtr application, IntPtr launchOptions);

        public delegate void OnDidReceiveRemoteNotification(IntPtr application, IntPtr userInfo, IntPtr completionHandler);

        public delegate void OnDidRegisterForRemoteNotificationsWithDeviceToken(IntPtr application, IntPtr deviceToken);

        /// <summary>
        /// The format arrives as a managed string, but its arguments stay a raw pointer to the
        /// native argument list.
        /// </summary>
        public delegate void OnLog(string format, IntPtr valist);

        /// <summary>
        /// The url and source application arrive as managed strings, while the annotation stays a
        /// native pointer.
        /// </summary>
        public delegate void OnOpenURL(IntPtr application, string url, string sourceApplication, IntPtr annotation);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void iOSPluginHandler_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr iOSPluginHandler_Construct(OnDidFinishLaunchingWithOptions didFinishLaunchingWithOptionsCallback, OnContinueUserActivity continueUserActivityCallback, OnDidRegisterForRemoteNotificationsWithDeviceToken didRegisterForRemoteNotificationsWithDeviceTokenCallback, OnDidReceiveRemoteNotification didReceiveRemoteNotificationCallback, OnApplicationDidBecomeActive applicationDidBecomeActiveCallback, OnOpenURL openURLCallback, OnLog logCallback);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr iOSPluginHandler_GetAppDelegate(IntPtr self);

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get => self; }

        [TemplateIgnore(true)]
        private IntPtr self;

        private Action disposingHandlers;

        protected event Action Disposing { [MethodImpl(MethodImplOptions.NoInlining)] add { disposingHandlers += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { disposingHandlers -= value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        private bool autoDestroy;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            if (disposed)
                return;
            // Handlers run before the native destroy, while the handle is still usable; the flag
            // set next makes any later call return at once.
            disposingHandlers?.Invoke();
            disposed = true;
            if (autoDestroy && self != IntPtr.Zero)
                iOSPluginHandler_Destruct(self);
            self = IntPtr.Zero;
        }

        private bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose2(true);
            GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            CloseHandle();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative(OnDidFinishLaunchingWithOptions didFinishLaunchingWithOptionsCallback, OnContinueUserActivity continueUserActivityCallback, OnDidRegisterForRemoteNotificationsWithDeviceToken didRegisterForRemoteNotificationsWithDeviceTokenCallback, OnDidReceiveRemoteNotification didReceiveRemoteNotificationCallback, OnApplicationDidBecomeActive applicationDidBecomeActiveCallback, OnOpenURL openURLCallback, OnLog logCallback)
        {
            // This class stores none of the seven delegates, so the caller must keep each one
            // reachable for as long as native code may call it; a collected delegate leaves native
            // code holding a dangling function pointer.
            InitSelf(iOSPluginHandler_Construct(didFinishLaunchingWithOptionsCallback, continueUserActivityCallback, didRegisterForRemoteNotificationsWithDeviceTokenCallback, didReceiveRemoteNotificationCallback, applicationDidBecomeActiveCallback, openURLCallback, logCallback));
        }

        /// <summary>
        /// The application delegate of the native host.
        /// </summary>
        public IntPtr AppDelegate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return iOSPluginHandler_GetAppDelegate(self); }
        }

        /// <summary>
        /// No native object is created here; the handle stays zero until a subclass calls
        /// ConstructNative.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public iOSPluginHandler()
        {
        }
    }
}
