/*
 * Wraps a native context for an initialized system, giving its version number and starting an
 * update check. Construction and disposal follow the same pattern as the other context wrappers. A
 * non-zero handle is registered on construction. On Dispose it is destructed natively,
 * unregistered and set to zero.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Manhattan
{
  public class InitializedContext : IDisposable, INativeReference {
    [DoNotSerialize]
    private IntPtr self;
    private Action disposingHandler;
    private bool disposed;
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InitializedContextAdapter_Destruct")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern void InitializedContextAdapter_Destruct(IntPtr self);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InitializedContextAdapter_GetVersion")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern uint InitializedContextAdapter_GetVersion(IntPtr self);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "InitializedContextAdapter_CheckUpdate")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern IntPtr InitializedContextAdapter_CheckUpdate(IntPtr self);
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
    internal InitializedContext(IntPtr _self) {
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
      // Destruct needs self, so it runs before CloseHandle zeroes it.
      InitializedContextAdapter_Destruct(self);
      CloseHandle();
    }
    /// <summary>
    /// Asks for a newer version; the strategy hears the outcome (update check ok or error).
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public Result CheckUpdate() {
      // Wraps the returned pointer in a new Result directly, not through PInvokeUtilities as the
      // property getters do.
      return new Result(InitializedContextAdapter_CheckUpdate(self));
    }
    public uint Version {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get {
        // Not cached: every read makes a native call.
        return InitializedContextAdapter_GetVersion(self);
      }
    }
  }
}
