/*
 * Provides the stock installation strategy by routing each lifecycle hook of InstallationStrategy
 * to a matching native default handler. Each public override calls an internal Default* method.
 * That method passes this object's native pointer and the context's native pointer, obtained
 * through the context type's getCppPtr, to the native function. No managed logic runs between the
 * override and the native call. Because the Default* methods are internal, a class in this
 * assembly that derives from this one can replace a single hook and still fall back to the
 * built-in behavior by calling the matching Default* method.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Manhattan
{
    public  class DefaultInstallationStrategy
        : global::Manhattan.InstallationStrategy
    {
        /// <summary>
        /// Each native default handler takes the strategy's own pointer first and the event context
        /// second.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern void DefaultInstallationStrategyAdapter_DefaultOnReadyForDownload(System.IntPtr self, System.IntPtr i_context);
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern void DefaultInstallationStrategyAdapter_DefaultOnDownloadError(System.IntPtr self, System.IntPtr i_context);
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern void DefaultInstallationStrategyAdapter_DefaultOnReadyForPostProcess(System.IntPtr self, System.IntPtr i_context);
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern void DefaultInstallationStrategyAdapter_DefaultOnPostProcessError(System.IntPtr self, System.IntPtr i_context);
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern void DefaultInstallationStrategyAdapter_DefaultOnDownloadStarted(System.IntPtr self, System.IntPtr i_context);
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern void DefaultInstallationStrategyAdapter_DefaultOnInstalled(System.IntPtr self, System.IntPtr i_context);
        /// <summary>
        /// Attaches to an existing native strategy; the pointer goes to the InstallationStrategy
        /// base.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  DefaultInstallationStrategy(System.IntPtr _self)
            : base(_self)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DefaultOnReadyForDownload(global::Manhattan.AssetReadyForDownloadContext i_context)
        {
            // getCppPtr turns the managed context into the native pointer the handler expects;
            // self comes from the base class.
            DefaultInstallationStrategyAdapter_DefaultOnReadyForDownload(self, global::Manhattan.AssetReadyForDownloadContext.getCppPtr(i_context));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DefaultOnDownloadError(global::Manhattan.AssetDownloadErrorContext i_context)
        {
            // Hands a download failure to the native default handling for that event.
            DefaultInstallationStrategyAdapter_DefaultOnDownloadError(self, global::Manhattan.AssetDownloadErrorContext.getCppPtr(i_context));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DefaultOnReadyForPostProcess(global::Manhattan.AssetReadyForPostProcessContext i_context)
        {
            DefaultInstallationStrategyAdapter_DefaultOnReadyForPostProcess(self, global::Manhattan.AssetReadyForPostProcessContext.getCppPtr(i_context));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DefaultOnPostProcessError(global::Manhattan.AssetPostProcessErrorContext i_context)
        {
            DefaultInstallationStrategyAdapter_DefaultOnPostProcessError(self, global::Manhattan.AssetPostProcessErrorContext.getCppPtr(i_context));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DefaultOnDownloadStarted(global::Manhattan.AssetDownloadStartedContext i_context)
        {
            DefaultInstallationStrategyAdapter_DefaultOnDownloadStarted(self, global::Manhattan.AssetDownloadStartedContext.getCppPtr(i_context));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DefaultOnInstalled(global::Manhattan.AssetInstalledContext i_context)
        {
            DefaultInstallationStrategyAdapter_DefaultOnInstalled(self, global::Manhattan.AssetInstalledContext.getCppPtr(i_context));
        }

        #region  // C#/C++
        /// <summary>
        /// Parameterless form for managed code; the base constructor decides which native object,
        /// if any, it is bound to.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  DefaultInstallationStrategy()
            : base()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnDownloadError(global::Manhattan.AssetDownloadErrorContext i_context)
        {
            // The context is passed straight through; no managed decision is made before the
            // native default runs.
            DefaultOnDownloadError(i_context);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnDownloadStarted(global::Manhattan.AssetDownloadStartedContext i_context)
        {
            DefaultOnDownloadStarted(i_context);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnInstalled(global::Manhattan.AssetInstalledContext i_context)
        {
            DefaultOnInstalled(i_context);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnPostProcessError(global::Manhattan.AssetPostProcessErrorContext i_context)
        {
            DefaultOnPostProcessError(i_context);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnReadyForDownload(global::Manhattan.AssetReadyForDownloadContext i_context)
        {
            // Entry point when an asset is ready to download; like every override here, it only
            // forwards.
            DefaultOnReadyForDownload(i_context);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnReadyForPostProcess(global::Manhattan.AssetReadyForPostProcessContext i_context)
        {
            // The last of the six hooks, each paired with the Default* method of the same suffix.
            DefaultOnReadyForPostProcess(i_context);
        }
        #endregion // C#/C++
    }
}
