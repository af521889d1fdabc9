/*
 * Wraps a native decompression configuration object that is reached only through an opaque pointer
 * held in self. Each managed operation goes to an entry point bound with DllImport against
 * "__Internal", the native code linked into the same image. A public constructor creates the
 * native object through a virtual ConstructNative overload. It uses either the parameterless
 * native constructor or explicit input buffer size, output buffer size and progress threshold. The
 * internal constructor instead adopts a pointer made elsewhere. The three properties push values
 * into that native object, and Dispose runs the Disposing handlers before destructing it once and
 * zeroing the pointer.
 */
using System;
using System.Runtime.InteropServices;
namespace Manhattan
{
#region Class DecompressionConfiguration
public class DecompressionConfiguration
    : System.IDisposable, INativeReference
{
    /// <summary>
    /// Opaque native pointer and the first argument of every adapter call; it is zero before
    /// construction and again after CloseHandle.
    /// </summary>
    [DoNotSerialize]
    private System.IntPtr self;
    /// <summary>
    /// Delegate chain behind the protected Disposing event; it is invoked during the first Dispose2
    /// call made with disposing true.
    /// </summary>
    private System.Action disposingHandlers;
    /// <summary>
    /// Set by the first Dispose2 call, whatever its argument, so every later call does nothing.
    /// </summary>
    private bool disposed;
    /// <summary>
    /// Native destructor; only CloseHandle calls it, and only with a non-zero pointer.
    /// </summary>
    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern void DecompressionConfigurationAdapter_Destruct(System.IntPtr self);

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern System.IntPtr DecompressionConfigurationAdapter_Construct_();

    /// <summary>
    /// Creates a native object from three explicit values; each ulong crosses as a 64-bit unsigned
    /// integer, matching the UInt64 in the entry point name.
    /// </summary>
    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern System.IntPtr DecompressionConfigurationAdapter_Construct_UInt64_UInt64_UInt64(ulong i_inputBufferSize, ulong i_outputBufferSize, ulong i_defaultProgressThresholdInBytes);

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern void DecompressionConfigurationAdapter_SetInputBufferSize(System.IntPtr self, ulong i_value);

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern ulong DecompressionConfigurationAdapter_GetInputBufferSize(System.IntPtr self);

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern void DecompressionConfigurationAdapter_SetOutputBufferSize(System.IntPtr self, ulong i_value);

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern ulong DecompressionConfigurationAdapter_GetOutputBufferSize(System.IntPtr self);

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern void DecompressionConfigurationAdapter_SetProgressThresholdInBytes(System.IntPtr self, ulong i_value);

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern ulong DecompressionConfigurationAdapter_GetProgressThresholdInBytes(System.IntPtr self);

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern System.IntPtr DecompressionConfigurationAdapter_Low();

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern System.IntPtr DecompressionConfigurationAdapter_Medium();

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern System.IntPtr DecompressionConfigurationAdapter_High();

    /// <summary>
    /// Implemented explicitly, so code must cast to INativeReference to read the raw pointer, for
    /// example to hand it to another native call.
    /// </summary>
    [DoNotSerialize]
    System.IntPtr INativeReference.Self
    {
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return self; }
    }
    /// <summary>
    /// Only this class and subclasses can subscribe; handlers combine with delegate +=, so a
    /// handler added twice runs twice.
    /// </summary>
    protected event System.Action Disposing
    {
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        add
        {
            disposingHandlers += value;
        }
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        remove
        {
            disposingHandlers -= value;
        }
    }
    /// <summary>
    /// Adopts a pointer created elsewhere without allocating; because CloseHandle destructs
    /// whatever self holds, disposing this wrapper destroys that native object too.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal DecompressionConfiguration (
        System.IntPtr _self
    )
    {
        InitSelf(_self);
    }
    /// <summary>
    /// Overwrites self without destructing any earlier value; whichever pointer it holds when
    /// Dispose runs is the one destructed.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal void InitSelf (
        System.IntPtr _self
    )
    {
        self = _self;
    }
    /// <summary>
    /// The zero check and the reset together make a second call do nothing, so the same native
    /// object is never destructed twice from here.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void CloseHandle ()
    {
        if (self != System.IntPtr.Zero)
        {
            DecompressionConfigurationAdapter_Destruct(self);
            self = System.IntPtr.Zero;
        }
    }

    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void System.IDisposable.Dispose ()
    {
        Dispose();
    }
    /// <summary>
    /// Does the full disposing path, then tells the runtime not to finalize this object, since
    /// cleanup is already done.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Dispose ()
    {
        Dispose2(true);
        System.GC.SuppressFinalize(this);
    }
    /// <summary>
    /// With disposing true it notifies subscribers and destructs. With false, which only a subclass
    /// could pass, it just marks the object disposed and leaves the native object alive.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected virtual void Dispose2 (
        bool disposing
    )
    {
        // Handlers run while the native object still exists; the flag keeps the destruct to one run.
        if (!disposed)
        {
            if (disposing)
            {
                // The null-conditional call skips the invoke when no handler was ever subscribed.
                disposingHandlers?.Invoke();
                CloseHandle();
            }
            disposed = true;
        }
    }
    /// <summary>
    /// Virtual, and called from the constructor, so a subclass override runs before that subclass's
    /// own constructor body has executed.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal virtual void ConstructNative ()
    {
        self = DecompressionConfigurationAdapter_Construct_();
    }
    /// <summary>
    /// Creates the native object with the parameterless native constructor.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public DecompressionConfiguration ()
    {
        this.ConstructNative();
    }
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal virtual void ConstructNative (
        ulong i_inputBufferSize,
        ulong i_outputBufferSize,
        ulong i_defaultProgressThresholdInBytes
    )
    {
        self = DecompressionConfigurationAdapter_Construct_UInt64_UInt64_UInt64(i_inputBufferSize, i_outputBufferSize, i_defaultProgressThresholdInBytes);
    }
    /// <summary>
    /// Example: new DecompressionConfiguration(65536, 65536, 1048576) forwards the three values
    /// unchanged. Nothing on the managed side checks their range, so a zero is forwarded as is.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public DecompressionConfiguration (
        ulong i_inputBufferSize,
        ulong i_outputBufferSize,
        ulong i_defaultProgressThresholdInBytes
    )
    {
        this.ConstructNative(i_inputBufferSize, i_outputBufferSize, i_defaultProgressThresholdInBytes);
    }
    /// <summary>
    /// The setter forwards straight to the native object through self and does no validation or
    /// caching in managed code.
    /// </summary>
    public ulong InputBufferSize
    {
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            DecompressionConfigurationAdapter_SetInputBufferSize(self, value);
        }
    }
    public ulong OutputBufferSize
    {
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            DecompressionConfigurationAdapter_SetOutputBufferSize(self, value);
        }
    }
    /// <summary>
    /// Same forwarding as the buffer sizes; the value lives in the native object, not in a managed
    /// field.
    /// </summary>
    public ulong ProgressThresholdInBytes
    {
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            DecompressionConfigurationAdapter_SetProgressThresholdInBytes(self, value);
        }
    }

}
#endregion
}
