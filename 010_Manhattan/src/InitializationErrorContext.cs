/*
 * Wraps a native initialization-error context and exposes its Result. A non-zero handle is
 * registered when the object is constructed. Dispose calls the native destructor, then unregisters
 * the handle and sets it to zero. A native cleanup entry point is declared next to the others.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Manhattan
{
  public class InitializationErrorContext : IDisposable, INativeReference {
    [DoNotSerialize]
    private IntPtr self;
    private Action disposingHandler;
    private bool disposed;
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InitializationErrorContextAdapter_Destruct")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern void InitializationErrorContextAdapter_Destruct(IntPtr self);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InitializationErrorContextAdapter_GetResult")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern IntPtr InitializationErrorContextAdapter_GetResult(IntPtr self);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InitializationErrorContextAdapter_Cleanup")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern IntPtr InitializationErrorContextAdapter_Cleanup(IntPtr self);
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
    internal InitializationErrorContext(IntPtr _self) {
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
      Dispose2(true);
    }
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    protected virtual void Dispose2(bool disposing) {
      // The destructor runs first because CloseHandle sets the handle it needs to zero.
      InitializationErrorContextAdapter_Destruct(self);
      CloseHandle();
    }
    public Result Result {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get {
        // Each read converts a fresh native result; nothing is cached.
        return (global::Manhattan.Result)PInvokeUtilities.IntPtrToObject(InitializationErrorContextAdapter_GetResult(self), typeof(global::Manhattan.Result));
      }
    }
  }
}
