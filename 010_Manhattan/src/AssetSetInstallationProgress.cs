/*
 * Wraps a native installation-progress object for a set of assets, exposing its download and
 * post-process sub-progresses, per-asset progresses and elapsed times. Every accessor asks the
 * native side through the inherited self pointer at the moment it is called. Each of the two
 * sub-progress getters keeps one cached managed wrapper and re-points it at whatever native
 * pointer the latest call returns. Each per-asset progress is kept in a list, so disposing the set
 * disposes them too. Elapsed times arrive as unsigned tick counts and are turned into TimeSpan
 * values.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Manhattan
{
    public  class AssetSetInstallationProgress
        : global::Manhattan.Progress
    {
        /// <summary>
        /// Cached wrapper for the download sub-progress. It is null until DownloadProgress is first
        /// read, and the wrapper's own Disposing event resets it to null.
        /// </summary>
        private global::Manhattan.Progress mDownloadProgressCache = null;
        private global::Manhattan.Progress mPostProcessProgressCache = null;
        /// <summary>
        /// Holds every wrapper GetAssetProgress has returned, in call order. Dispose2 disposes each
        /// one and empties the list.
        /// </summary>
        private System.Collections.Generic.List<global::Manhattan.AssetInstallationProgress> mProgressCacheList = new System.Collections.Generic.List<global::Manhattan.AssetInstallationProgress>();
        /// <summary>
        /// Guards Dispose2 so the list is emptied and the base disposal runs at most once.
        /// </summary>
        private bool mDisposed = false;
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong AssetSetInstallationProgressAdapter_ComputeElapsedPause(System.IntPtr self);
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong AssetSetInstallationProgressAdapter_ComputeElapsedActive(System.IntPtr self);
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern System.IntPtr AssetSetInstallationProgressAdapter_Internal_GetDownloadProgress(System.IntPtr self);
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern System.IntPtr AssetSetInstallationProgressAdapter_Internal_GetPostProcessProgress(System.IntPtr self);
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern System.IntPtr AssetSetInstallationProgressAdapter_Internal_GetAssetProgress(System.IntPtr self, System.IntPtr i_asset);

        /// <summary>
        /// An empty progress with no native object, a placeholder until the first real one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal AssetSetInstallationProgress()
            : base(System.IntPtr.Zero)
        {
        }

        /// <summary>
        /// Wraps an existing native progress; the pointer is handed unchanged to the Progress base.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal AssetSetInstallationProgress(System.IntPtr _self)
            : base(_self)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose2(bool disposing)
        {
            // A second call finds mDisposed already set and does nothing.
            if (!mDisposed) {
                if (disposing) {
                    // The per-asset progresses handed out go with the set's progress.
                    foreach (global::Manhattan.AssetInstallationProgress assetProgress in mProgressCacheList) {
                        assetProgress.Dispose();
                    }
                    mProgressCacheList.Clear();
                }
                // This is set before the base call, so the base receives true whether or not
                // disposing was true.
                mDisposed = true;
                base.Dispose2(mDisposed);
            }
        }

        /// <summary>
        /// The bytes downloaded so far.
        /// </summary>
        public ulong CurrentValue => DownloadProgress.CurrentValue;

        public global::Manhattan.Progress DownloadProgress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The native pointer is fetched on every read, so the returned wrapper tracks the
                // latest native sub-progress.
                System.IntPtr intPtr = AssetSetInstallationProgressAdapter_Internal_GetDownloadProgress(self);
                if (mDownloadProgressCache == null) {
                        mDownloadProgressCache = new global::Manhattan.Progress(intPtr);
                    // If a caller disposes the cached wrapper, this handler clears the cache, so
                    // the next read builds a fresh wrapper instead of reusing a disposed object.
                    mDownloadProgressCache.Disposing += delegate {
                        mDownloadProgressCache = null;
                    };
                    return mDownloadProgressCache;
                }
                // Later reads reuse the same managed object and only re-point it, so callers
                // holding an earlier reference also see the new native pointer.
                mDownloadProgressCache.InitSelf(intPtr);
                return mDownloadProgressCache;
            }
        }

        public global::Manhattan.Progress PostProcessProgress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Uses the same caching scheme as DownloadProgress, kept in its own field.
                System.IntPtr intPtr = AssetSetInstallationProgressAdapter_Internal_GetPostProcessProgress(self);
                if (mPostProcessProgressCache == null) {
                        mPostProcessProgressCache = new global::Manhattan.Progress(intPtr);
                    mPostProcessProgressCache.Disposing += delegate {
                        mPostProcessProgressCache = null;
                    };
                    return mPostProcessProgressCache;
                }
                mPostProcessProgressCache.InitSelf(intPtr);
                return mPostProcessProgressCache;
            }
        }

        /// <summary>
        /// The progress of one asset of the set; it stays valid until this progress is disposed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public global::Manhattan.AssetInstallationProgress GetAssetProgress(global::Manhattan.Asset i_asset)
        {
            // A new wrapper is made on every call, so asking twice for the same asset yields two
            // objects, both kept in the list. A null asset fails at the Self read with a
            // NullReferenceException.
            var assetProgress = new global::Manhattan.AssetInstallationProgress(AssetSetInstallationProgressAdapter_Internal_GetAssetProgress(self, ((INativeReference)i_asset).Self));
            mProgressCacheList.Add(assetProgress);
            return assetProgress;
        }

        public System.TimeSpan ElapsedPause
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The native count is read as TimeSpan ticks of 100 ns, so 10,000,000 gives one
                // second. The checked cast throws OverflowException for values above long.MaxValue
                // instead of wrapping to a negative span.
                return new System.TimeSpan(checked((long)AssetSetInstallationProgressAdapter_ComputeElapsedPause(self)));
            }
        }

        public System.TimeSpan ElapsedActive
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Converted to a TimeSpan the same way as ElapsedPause, including the overflow
                // check.
                return new System.TimeSpan(checked((long)AssetSetInstallationProgressAdapter_ComputeElapsedActive(self)));
            }
        }
    }
}
