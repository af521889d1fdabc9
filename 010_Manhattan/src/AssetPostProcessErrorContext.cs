/*
 * Extends AssetContext for an error raised while an asset is post-processed. It exposes the
 * error's Result and a Fail call, both of which pass the inherited native handle to native code.
 * Entry points for the recoverable flag, retry, delayed retry and cancel are declared here as
 * well. Disposal is inherited, so the AssetContext native destructor releases the handle.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Manhattan
{
  public class AssetPostProcessErrorContext : AssetContext {
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetPostProcessErrorContextAdapter_GetResult")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern IntPtr AssetPostProcessErrorContextAdapter_GetResult(IntPtr self);
    /// <summary>
    /// U1 marshals the native return as a one-byte bool instead of the default four-byte one.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetPostProcessErrorContextAdapter_IsErrorRecoverable")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool AssetPostProcessErrorContextAdapter_IsErrorRecoverable(IntPtr self);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetPostProcessErrorContextAdapter_Retry")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern IntPtr AssetPostProcessErrorContextAdapter_Retry(IntPtr self);
    /// <summary>
    /// RetryIn takes its duration as an unsigned 64-bit value.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetPostProcessErrorContextAdapter_RetryIn")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern IntPtr AssetPostProcessErrorContextAdapter_RetryIn(IntPtr self, ulong i_duration);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetPostProcessErrorContextAdapter_Cancel")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern IntPtr AssetPostProcessErrorContextAdapter_Cancel(IntPtr self);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetPostProcessErrorContextAdapter_Fail")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern void AssetPostProcessErrorContextAdapter_Fail(IntPtr self);
    /// <summary>
    /// Defers to AssetContext, which registers a non-zero handle.
    /// </summary>
    internal AssetPostProcessErrorContext(IntPtr _self) : base(_self) {
    }
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public void Fail() {
      // Reports failure to native code; it does not dispose the managed wrapper.
      AssetPostProcessErrorContextAdapter_Fail(((INativeReference)this).Self);
    }
    public Result Result {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get {
        // A new Result is converted on each read; nothing is cached.
        return (global::Manhattan.Result)PInvokeUtilities.IntPtrToObject(AssetPostProcessErrorContextAdapter_GetResult(((INativeReference)this).Self), typeof(global::Manhattan.Result));
      }
    }
  }
}
