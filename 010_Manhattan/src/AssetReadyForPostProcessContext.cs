/*
 * Wraps the native context of an asset that is ready for post-processing and exposes its
 * installation progress. The progress wrapper is built on demand from the base class's handle and
 * cached until disposal.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Manhattan
{
    public class AssetReadyForPostProcessContext : AssetContext
    {
        #region PInvoke preamble
        /// <summary>
        /// Each entry point takes the context handle as self and returns a native pointer.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "AssetReadyForPostProcessContextAdapter_PostProcess", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr AssetReadyForPostProcessContextAdapter_PostProcess(IntPtr self);

        [DllImport("__Internal", EntryPoint = "AssetReadyForPostProcessContextAdapter_Cancel", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr AssetReadyForPostProcessContextAdapter_Cancel(IntPtr self);

        [DllImport("__Internal", EntryPoint = "AssetReadyForPostProcessContextAdapter_GetProgress", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr AssetReadyForPostProcessContextAdapter_GetProgress(IntPtr self);
        #endregion

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal AssetReadyForPostProcessContext(IntPtr _self) : base(_self)
        {
        }

        #region member data 
        /// <summary>
        /// Has no initializer, but as a reference field it starts null like its counterparts, so
        /// the lazy check in Progress still fires on first read.
        /// </summary>
        private AssetInstallationProgress mProgressCache;
        private bool mDisposed = false;
        #endregion

        /// <summary>
        /// The cache is cleared on every call, while mDisposed keeps base.Dispose, and with it the
        /// release of the native handle, to the first call.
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
        /// Makes one native call on the first read and returns the same cached wrapper afterwards,
        /// until Dispose resets the cache.
        /// </summary>
        public AssetInstallationProgress Progress
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                if (mProgressCache == null)
                {
                    mProgressCache = new AssetInstallationProgress(AssetReadyForPostProcessContextAdapter_GetProgress(_Self));
                }
                return mProgressCache;
            }
        }
    }
}
