/*
 * Wraps a native context for a started asset download, giving its asset and its progress. The
 * handle is registered and released as in AssetContext, but disposal goes through its own guard.
 * OnDispose runs the Disposing handlers once and marks the object disposed. It then destructs the
 * native object only when disposing is true and the handle is non-zero. The progress wrapper is
 * fetched on its first read and reused after that.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Manhattan
{
  public class AssetDownloadStartedContext : IDisposable, INativeReference {
    /// <summary>
    /// Progress wrapper from the first Progress read; later reads return it without calling native
    /// code.
    /// </summary>
    private Manhattan.Progress mProgressCache;
    /// <summary>
    /// Set by OnDispose so that repeated disposal returns early.
    /// </summary>
    private bool mDisposed;
    [DoNotSerialize]
    private IntPtr self;
    private Action disposingHandler;
    private bool disposed;
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetDownloadStartedContextAdapter_Destruct")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern void AssetDownloadStartedContextAdapter_Destruct(IntPtr self);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetDownloadStartedContextAdapter_GetAsset")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern IntPtr AssetDownloadStartedContextAdapter_GetAsset(IntPtr self);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetDownloadStartedContextAdapter_GetProgress")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern IntPtr AssetDownloadStartedContextAdapter_GetProgress(IntPtr self);
    [DoNotSerialize]
    IntPtr INativeReference.Self {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get {
        return self;
      }
    }
    protected event Action Disposing {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      add {
        disposingHandler += value;
      }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      remove {
        disposingHandler -= value;
      }
    }
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal AssetDownloadStartedContext(IntPtr _self) {
      InitSelf(_self);
    }
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal void InitSelf(IntPtr _self) {
      this.self = _self;
      if (_self != IntPtr.Zero)
        NativeReferenceRegistry.RegisterNativeReference(this);
    }
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private void CloseHandle() {
      if (self != IntPtr.Zero)
        NativeReferenceRegistry.UnregisterNativeReference(this);
      self = IntPtr.Zero;
    }
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    void IDisposable.Dispose() {
      Dispose();
      GC.SuppressFinalize(this);
    }
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public void Dispose() {
      // Starts the guarded path. This class has no virtual Dispose(bool) to override; Dispose2 is
      // the only override hook.
      OnDispose(true);
    }
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private void OnDispose(bool disposing) {
      // Second and later calls stop here, so handlers run and the native object is destructed at
      // most once along this path.
      if (mDisposed)
        return;
      // Handlers run before the flag is set and before destruction, so the handle is still live
      // while they run.
      if (disposingHandler != null)
        disposingHandler();
      mDisposed = true;
      // With disposing false or a zero handle, the object is marked disposed but no native call is
      // made; Dispose always passes true.
      if (!disposing || self == IntPtr.Zero)
        return;
      Dispose2(disposing);
    }
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    protected virtual void Dispose2(bool disposing) {
      // The destructor needs self, so it must run before CloseHandle zeroes it.
      AssetDownloadStartedContextAdapter_Destruct(self);
      CloseHandle();
    }
    /// <summary>
    /// The native handle of a context, or zero for null.
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal static IntPtr getCppPtr(AssetDownloadStartedContext i_context) {
      return i_context == null ? IntPtr.Zero : i_context.self;
    }
    public Manhattan.Asset Asset {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get {
        // Not cached: each read asks native code for the asset again.
        return (global::Manhattan.Asset)PInvokeUtilities.IntPtrToObject(AssetDownloadStartedContextAdapter_GetAsset(self), typeof(global::Manhattan.Asset));
      }
    }
    public Manhattan.Progress Progress {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get {
        // The cache is filled once; if the conversion gives null, the next read tries the native
        // call again.
        if (mProgressCache == null) {
          mProgressCache = (global::Manhattan.Progress)PInvokeUtilities.IntPtrToObject(AssetDownloadStartedContextAdapter_GetProgress(self), typeof(global::Manhattan.Progress));
        }
        return mProgressCache;
      }
    }
  }
}
