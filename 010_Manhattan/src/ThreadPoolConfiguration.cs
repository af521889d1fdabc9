/*
 * Wraps a native configuration that pairs two thread pools, one in a download slot and one in a
 * decompression slot, and reaches it through an opaque pointer into the "__Internal" image. The
 * two-argument constructor and the Download and Decompression setters take ThreadPool wrappers.
 * They read each one's raw pointer through INativeReference.Self and pass only those pointers to
 * native code. Disposing this object destructs only its own native configuration, while the
 * ThreadPool wrappers keep their own Dispose. Like the other wrappers, it can also adopt an
 * existing pointer and runs Disposing handlers before its single destruct.
 */
using System;
using System.Runtime.InteropServices;
namespace Manhattan
{
#region Class ThreadPoolConfiguration
public class ThreadPoolConfiguration
    : System.IDisposable, INativeReference
{
    /// <summary>
    /// Pointer to this native configuration, separate from the pointers of any ThreadPool passed
    /// in.
    /// </summary>
    [DoNotSerialize]
    private System.IntPtr self;
    private System.Action disposingHandlers;
    /// <summary>
    /// Set on the first Dispose2 call so the destruct and the handlers never repeat.
    /// </summary>
    private bool disposed;
    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern void ThreadPoolConfigurationAdapter_Destruct(System.IntPtr self);

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern System.IntPtr ThreadPoolConfigurationAdapter_Construct_();

    /// <summary>
    /// Receives raw ThreadPool pointers, not wrappers; no field in this class keeps the managed
    /// ThreadPool objects after the call.
    /// </summary>
    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern System.IntPtr ThreadPoolConfigurationAdapter_Construct_ThreadPoolAdapter_ThreadPoolAdapter(System.IntPtr i_download, System.IntPtr i_decompression);

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern System.IntPtr ThreadPoolConfigurationAdapter_Low();

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern System.IntPtr ThreadPoolConfigurationAdapter_Medium();

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern System.IntPtr ThreadPoolConfigurationAdapter_High();

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern void ThreadPoolConfigurationAdapter_SetDownload(System.IntPtr self, System.IntPtr i_download);

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern System.IntPtr ThreadPoolConfigurationAdapter_GetDownload(System.IntPtr self);

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern void ThreadPoolConfigurationAdapter_SetDecompression(System.IntPtr self, System.IntPtr i_decompression);

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern System.IntPtr ThreadPoolConfigurationAdapter_GetDecompression(System.IntPtr self);

    /// <summary>
    /// Explicit, so the pointer is read only through a cast, the same way this class reads Self
    /// from its ThreadPool arguments.
    /// </summary>
    [DoNotSerialize]
    System.IntPtr INativeReference.Self
    {
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return self; }
    }
    /// <summary>
    /// Protected subscription point for subclasses; handlers fire before the native configuration
    /// is destructed.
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
    /// Adopts an existing native configuration; Dispose will destruct it.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal ThreadPoolConfiguration (
        System.IntPtr _self
    )
    {
        InitSelf(_self);
    }
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal void InitSelf (
        System.IntPtr _self
    )
    {
        self = _self;
    }
    /// <summary>
    /// Destructs only this configuration; the ThreadPool objects handed in earlier are not touched
    /// here.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void CloseHandle ()
    {
        if (self != System.IntPtr.Zero)
        {
            ThreadPoolConfigurationAdapter_Destruct(self);
            self = System.IntPtr.Zero;
        }
    }

    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void System.IDisposable.Dispose ()
    {
        Dispose();
    }
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Dispose ()
    {
        Dispose2(true);
        System.GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Only a disposing call reaches the handlers and the destruct; a false argument just sets the
    /// flag.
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
                disposingHandlers?.Invoke();
                CloseHandle();
            }
            disposed = true;
        }
    }
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal virtual void ConstructNative ()
    {
        self = ThreadPoolConfigurationAdapter_Construct_();
    }
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ThreadPoolConfiguration ()
    {
        this.ConstructNative();
    }
    /// <summary>
    /// The cast to INativeReference is needed because Self is an explicit member. A null ThreadPool
    /// argument throws NullReferenceException at the .Self access before any native call. A
    /// disposed pool yields a zero pointer, which is passed on as is.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal virtual void ConstructNative (
        Manhattan.ThreadPool i_download,
        Manhattan.ThreadPool i_decompression
    )
    {
        self = ThreadPoolConfigurationAdapter_Construct_ThreadPoolAdapter_ThreadPoolAdapter(((INativeReference)i_download).Self, ((INativeReference)i_decompression).Self);
    }
    /// <summary>
    /// Example: new ThreadPoolConfiguration(poolA, poolB) sends poolA's pointer as download and
    /// poolB's as decompression; passing the same pool twice puts the same pointer in both slots.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ThreadPoolConfiguration (
        Manhattan.ThreadPool i_download,
        Manhattan.ThreadPool i_decompression
    )
    {
        this.ConstructNative(i_download, i_decompression);
    }
    /// <summary>
    /// Each assignment reads the value's current pointer and sends it to the native configuration;
    /// a null value throws at the .Self access.
    /// </summary>
    public Manhattan.ThreadPool Download
    {
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            ThreadPoolConfigurationAdapter_SetDownload(self, ((INativeReference)value).Self);
        }
    }
    /// <summary>
    /// Works like Download, but fills the decompression slot.
    /// </summary>
    public Manhattan.ThreadPool Decompression
    {
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            ThreadPoolConfigurationAdapter_SetDecompression(self, ((INativeReference)value).Self);
        }
    }

}
#endregion
}
