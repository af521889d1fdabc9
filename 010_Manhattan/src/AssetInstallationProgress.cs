/*
 * Extends Progress for an asset installation with two sub-progress values, one for the download
 * and one for post-processing. Each sub-progress is read from native code through the inherited
 * handle on first use and then kept in its own cache field.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Manhattan
{
  public class AssetInstallationProgress : global::Manhattan.Progress {
    /// <summary>
    /// Filled on the first DownloadProgress read; later reads skip the native call.
    /// </summary>
    private Manhattan.Progress mDownloadProgressCache;
    private Manhattan.Progress mPostProcessProgressCache;
    private bool mDisposed;
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetInstallationProgressAdapter_GetDownloadProgress")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern IntPtr AssetInstallationProgressAdapter_GetDownloadProgress(IntPtr self);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetInstallationProgressAdapter_GetPostProcessProgress")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern IntPtr AssetInstallationProgressAdapter_GetPostProcessProgress(IntPtr self);
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal AssetInstallationProgress(IntPtr _self) : base(_self) {
    }
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    protected override void Dispose2(bool disposing) {
      base.Dispose2(disposing);
    }
    public Manhattan.Progress DownloadProgress {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get {
        if (mDownloadProgressCache == null) {
          // The handle is read through INativeReference.Self and passed to the native getter.
          mDownloadProgressCache = (global::Manhattan.Progress)PInvokeUtilities.IntPtrToObject(AssetInstallationProgressAdapter_GetDownloadProgress(((INativeReference)this).Self), typeof(global::Manhattan.Progress));
        }
        return mDownloadProgressCache;
      }
    }
    public Manhattan.Progress PostProcessProgress {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get {
        if (mPostProcessProgressCache == null) {
          // Same first-read caching as DownloadProgress, with a separate field so the two values
          // never share a wrapper.
          mPostProcessProgressCache = (global::Manhattan.Progress)PInvokeUtilities.IntPtrToObject(AssetInstallationProgressAdapter_GetPostProcessProgress(((INativeReference)this).Self), typeof(global::Manhattan.Progress));
        }
        return mPostProcessProgressCache;
      }
    }
  }
}
