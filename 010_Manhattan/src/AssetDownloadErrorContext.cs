/*
 * Wraps a native context handed over when an asset download fails, exposing its result, retry
 * count and progress, and letting the caller mark the download as failed. Every member passes the
 * handle held by the base class (_Self) to an exported native function resolved from the process
 * itself ("__Internal"). Progress is wrapped once and cached until disposal. Result and
 * DownloadRetryCount ask native code again on each read.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Manhattan
{
    public class AssetDownloadErrorContext : AssetContext
    {
        #region PInvoke preamble
        /// <summary>
        /// GetResult and GetProgress return native pointers, which the Result and Progress members
        /// below wrap in managed objects.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "AssetDownloadErrorContextAdapter_GetResult", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr AssetDownloadErrorContextAdapter_GetResult(IntPtr self);

        [DllImport("__Internal", EntryPoint = "AssetDownloadErrorContextAdapter_IsErrorRecoverable", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        [return : MarshalAs(UnmanagedType.U1)]
        static extern bool AssetDownloadErrorContextAdapter_IsErrorRecoverable(IntPtr self);

        [DllImport("__Internal", EntryPoint = "AssetDownloadErrorContextAdapter_Retry", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr AssetDownloadErrorContextAdapter_Retry(IntPtr self);

        [DllImport("__Internal", EntryPoint = "AssetDownloadErrorContextAdapter_RetryIn", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr AssetDownloadErrorContextAdapter_RetryIn(IntPtr self, ulong i_duration);

        [DllImport("__Internal", EntryPoint = "AssetDownloadErrorContextAdapter_Cancel", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr AssetDownloadErrorContextAdapter_Cancel(IntPtr self);

        [DllImport("__Internal", EntryPoint = "AssetDownloadErrorContextAdapter_Fail", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void AssetDownloadErrorContextAdapter_Fail(IntPtr self);

        [DllImport("__Internal", EntryPoint = "AssetDownloadErrorContextAdapter_GetProgress", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr AssetDownloadErrorContextAdapter_GetProgress(IntPtr self);

        [DllImport("__Internal", EntryPoint = "AssetDownloadErrorContextAdapter_GetDownloadRetryCount", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern ulong AssetDownloadErrorContextAdapter_GetDownloadRetryCount(IntPtr self);
        #endregion

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal AssetDownloadErrorContext(IntPtr _self) : base(_self)
        {
        }

        #region member data 
        /// <summary>
        /// Lazily built wrapper for the progress pointer: null until Progress is first read, and
        /// null again after Dispose.
        /// </summary>
        private AssetInstallationProgress mProgressCache = null;
        /// <summary>
        /// Guards base.Dispose so that the base releases its handle only on the first call, even if
        /// Dispose runs again.
        /// </summary>
        private bool mDisposed = false;
        #endregion

        /// <summary>
        /// Drops the cached progress on every call but forwards to the base only once. The flag is
        /// set after base.Dispose returns, so if the base throws, the flag stays clear and a later
        /// call tries again.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            mProgressCache = null;

            if (!mDisposed)
            {
                base.Dispose(disposing);
                mDisposed = true;
            }
        }

        /// <summary>
        /// The first read fetches the native progress pointer and wraps it. Later reads return that
        /// same object, so all callers share one wrapper per context until disposal.
        /// </summary>
        public AssetInstallationProgress Progress
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                if (mProgressCache == null)
                {
                    mProgressCache = new AssetInstallationProgress(AssetDownloadErrorContextAdapter_GetProgress(_Self));
                }
                return mProgressCache;
            }
        }

        /// <summary>
        /// Tells native code to end the download as failed; nothing comes back to the managed side.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Fail()
        {
            AssetDownloadErrorContextAdapter_Fail(_Self);
        }

        /// <summary>
        /// Builds a fresh Result around the native pointer on every read, so two reads give two
        /// separate wrappers, and disposing either one destructs the pointer it holds.
        /// </summary>
        public Result Result
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return new Result(AssetDownloadErrorContextAdapter_GetResult(_Self));
            }
        }

        /// <summary>
        /// Not cached: each read asks native code, so the value is the count at that moment.
        /// </summary>
        public ulong DownloadRetryCount
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return AssetDownloadErrorContextAdapter_GetDownloadRetryCount(_Self);
            }
        }
    }
}
