/*
 * Wraps the native context reported once an asset is installed, offering only its installation
 * progress. The progress wrapper is built from the base class's handle on first read and cached
 * until Dispose clears it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Manhattan
{
    public class AssetInstalledContext : AssetContext
    {
        #region PInvoke preamble
        [DllImport("__Internal", EntryPoint = "AssetInstalledContextAdapter_GetProgress", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr AssetInstalledContextAdapter_GetProgress(IntPtr self);
        #endregion

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal AssetInstalledContext(IntPtr _self) : base(_self)
        {
        }

        #region member data
        private AssetInstallationProgress mProgressCache = null;
        private bool mDisposed = false;
        #endregion

        /// <summary>
        /// Clears the cache on each call, but mDisposed lets the base release its handle only once.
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
        /// Lazy: one native call on the first read, then the same wrapper on every later read.
        /// </summary>
        public AssetInstallationProgress Progress
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                if (mProgressCache == null)
                {
                    mProgressCache = new AssetInstallationProgress(AssetInstalledContextAdapter_GetProgress(_Self));
                }
                return mProgressCache;
            }
        }
    }
}
