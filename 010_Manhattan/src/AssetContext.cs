/*
 * Wraps a native asset context handle and exposes the asset it refers to. The constructor stores
 * the pointer and registers the wrapper with NativeReferenceRegistry when it is non-zero. The
 * Asset property asks native code for the asset on every read. Both Dispose entry points run
 * through the virtual Dispose(bool), which forwards to Dispose2. Dispose2 calls the native
 * destructor and then unregisters and zeroes the handle.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Manhattan
{
  public class AssetContext : IDisposable, INativeReference {
    [DoNotSerialize]
    private IntPtr self;
    /// <summary>
    /// Backing delegate for the Disposing event; the add and remove accessors combine handlers into
    /// it.
    /// </summary>
    private Action disposingHandler;
    private bool disposed;
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetContextAdapter_Destruct")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern void AssetContextAdapter_Destruct(IntPtr self);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetContextAdapter_GetAsset")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern IntPtr AssetContextAdapter_GetAsset(IntPtr self);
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
    /// <summary>
    /// Builds the wrapper from a native handle; a zero handle is stored but never registered.
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal AssetContext(IntPtr _self) {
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
      // Public callers go through the virtual overload, so a derived override of Dispose(bool)
      // runs first.
      Dispose(true);
    }
    /// <summary>
    /// The derived contexts override this to drop their cached progress before the base disposal.
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    protected virtual void Dispose(bool disposing) {
      Dispose2(disposing);
    }
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    protected virtual void Dispose2(bool disposing) {
      // The native destructor runs before CloseHandle because it needs the handle that CloseHandle
      // sets to zero.
      AssetContextAdapter_Destruct(self);
      CloseHandle();
    }
    /// <summary>
    /// The native handle, for the derived contexts' extern calls.
    /// </summary>
    protected IntPtr _Self {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get {
        return self;
      }
    }
    /// <summary>
    /// The native handle of a context, or zero for null.
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal static IntPtr getCppPtr(AssetContext i_context) {
      return i_context == null ? IntPtr.Zero : i_context.self;
    }
    public Asset Asset {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get {
        // No cache: each read makes a new native call and a new conversion.
        return (global::Manhattan.Asset)PInvokeUtilities.IntPtrToObject(AssetContextAdapter_GetAsset(self), typeof(global::Manhattan.Asset));
      }
    }
  }
}
