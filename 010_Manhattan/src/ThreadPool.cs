/*
 * Wraps a native thread pool held through an opaque pointer and forwards operations to native
 * entry points in the "__Internal" image. The pool is created with the parameterless native
 * constructor or from a thread count and a Manhattan.ThreadPriority, each through a virtual
 * ConstructNative overload called from the matching constructor. The internal constructor instead
 * adopts an existing pointer. NumThreads and Priority push new values into the live native pool.
 * ThreadPoolConfiguration reads the raw pointer through INativeReference.Self when it hands pools
 * to native code. Dispose notifies subscribers and then destructs the native pool once.
 */
using System;
using System.Runtime.InteropServices;
namespace Manhattan
{
#region Class ThreadPool
public class ThreadPool
    : System.IDisposable, INativeReference
{
    /// <summary>
    /// Native pool pointer, passed to every adapter call and read by other wrappers through
    /// INativeReference.Self; after Dispose it is zero, so a later read of Self returns zero.
    /// </summary>
    [DoNotSerialize]
    private System.IntPtr self;
    private System.Action disposingHandlers;
    /// <summary>
    /// Guards Dispose2 so the handlers and the destruct run at most once per wrapper.
    /// </summary>
    private bool disposed;
    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern void ThreadPoolAdapter_Destruct(System.IntPtr self);

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern System.IntPtr ThreadPoolAdapter_Construct_();

    /// <summary>
    /// The priority enum crosses by its underlying integer value, so its numbering has to match the
    /// native enumeration.
    /// </summary>
    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern System.IntPtr ThreadPoolAdapter_Construct_uint_ThreadPriority(uint i_numThreads, Manhattan.ThreadPriority i_priority);

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern void ThreadPoolAdapter_SetNumThreads(System.IntPtr self, uint i_numThreads);

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern uint ThreadPoolAdapter_GetNumThreads(System.IntPtr self);

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern void ThreadPoolAdapter_SetPriority(System.IntPtr self, Manhattan.ThreadPriority i_priority);

    [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static extern Manhattan.ThreadPriority ThreadPoolAdapter_GetPriority(System.IntPtr self);

    /// <summary>
    /// The explicit implementation keeps the raw pointer off the public surface;
    /// ThreadPoolConfiguration casts to INativeReference to reach it.
    /// </summary>
    [DoNotSerialize]
    System.IntPtr INativeReference.Self
    {
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return self; }
    }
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
    /// Adopts an existing native pool; Dispose will destruct that adopted pointer just like one
    /// this class created.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal ThreadPool (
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
    /// The zero check plus the reset make a second call do nothing.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void CloseHandle ()
    {
        if (self != System.IntPtr.Zero)
        {
            ThreadPoolAdapter_Destruct(self);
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
    /// Only the disposing path touches native memory; a false argument marks the object disposed
    /// and does nothing else.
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
    /// <summary>
    /// Called from the public constructor; an override in a subclass runs before that subclass's
    /// constructor body.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal virtual void ConstructNative ()
    {
        self = ThreadPoolAdapter_Construct_();
    }
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ThreadPool ()
    {
        this.ConstructNative();
    }
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal virtual void ConstructNative (
        uint i_numThreads,
        Manhattan.ThreadPriority i_priority
    )
    {
        self = ThreadPoolAdapter_Construct_uint_ThreadPriority(i_numThreads, i_priority);
    }
    /// <summary>
    /// Example: new ThreadPool(4, priority) sends 4 and the enum's integer value unchanged; nothing
    /// on the managed side rejects a zero thread count.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ThreadPool (
        uint i_numThreads,
        Manhattan.ThreadPriority i_priority
    )
    {
        this.ConstructNative(i_numThreads, i_priority);
    }
    /// <summary>
    /// The assignment goes to the live native pool through self right away instead of being held in
    /// a managed field.
    /// </summary>
    public uint NumThreads
    {
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            ThreadPoolAdapter_SetNumThreads(self, value);
        }
    }
    /// <summary>
    /// Forwards the enum value, by its integer, to the live native pool through self.
    /// </summary>
    public Manhattan.ThreadPriority Priority
    {
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            ThreadPoolAdapter_SetPriority(self, value);
        }
    }

}
#endregion
}
