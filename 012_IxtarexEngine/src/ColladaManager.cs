/*
 * Wraps a native Collada manager and runs it as an engine system. The constructor creates the
 * native object through ConstructNative and InitSelf; OnCreate then subscribes to
 * GameApplication's DataChanged, so a file changed on disk has its database released with true
 * passed for forceRemoveFromCache. OnDestroy unsubscribes, releases every database with
 * clearAllDatabase set, and disposes, which destroys the native object and zeroes self. The public
 * methods pass self with each call, so after disposal they pass a zero pointer.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
  [DependsOfAttribute(typeof(TemplateSystem))]
  [DependsOn(typeof(PerformanceOptionSystem))]
  [DependsOn(typeof(GraphicsSystem))]
  public class ColladaManager : ISystem, IDisposable, INativeReference
  {
    /// <summary>
    /// Native manager pointer; zero after CloseHandle, and every public call passes it as it
    /// stands.
    /// </summary>
    [TemplateIgnore(true)]
    private IntPtr self;
    private Action disposingHandler;
    /// <summary>
    /// Unlike the handle in AppPreferences, this flag gates Dispose itself: when false, Dispose
    /// does nothing and the native object stays alive.
    /// </summary>
    private bool autoDestroy;
    /// <summary>
    /// Set by CloseHandle before the handlers run, and checked by Dispose to skip a second close.
    /// </summary>
    private bool disposed;

    [MethodImpl(MethodImplOptions.NoInlining)]
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    private static extern void ColladaManager_Destruct(IntPtr self);

    [MethodImpl(MethodImplOptions.NoInlining)]
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr ColladaManager_Construct();

    [MethodImpl(MethodImplOptions.NoInlining)]
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr ColladaManager_GetDatabase(IntPtr self, IntPtr fileName, IntPtr factory);

    [MethodImpl(MethodImplOptions.NoInlining)]
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr ColladaManager_GetDatabase0(IntPtr self, IntPtr fileName);

    [MethodImpl(MethodImplOptions.NoInlining)]
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    private static extern void ColladaManager_ReleaseDatabase(IntPtr self, IntPtr fileName);

    /// <summary>
    /// The extra flag lets the caller force the database out of the cache; the DataChanged handler
    /// passes true.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    private static extern void ColladaManager_ReleaseDatabase0(IntPtr self, IntPtr fileName, [MarshalAs(UnmanagedType.U1)] bool forceRemoveFromCache);

    [MethodImpl(MethodImplOptions.NoInlining)]
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    private static extern void ColladaManager_ReleaseAllDatabases(IntPtr self);

    [MethodImpl(MethodImplOptions.NoInlining)]
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    private static extern void ColladaManager_ReleaseAllDatabases0(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool clearAllDatabase);

    [MethodImpl(MethodImplOptions.NoInlining)]
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    private static extern void ColladaManager_KeepInCache(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool keep);

    [MethodImpl(MethodImplOptions.NoInlining)]
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool ColladaManager_IsCacheActivated(IntPtr self);

    [MethodImpl(MethodImplOptions.NoInlining)]
    [Preserve]
    public ColladaManager()
    {
        ConstructNative();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void ISystem.OnCreate()
    {
        // A data file that changes on disk is read again the next time it is asked for.
        GameApplication.Instance.DataChanged += FileSystem_DataChanged;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void ISystem.OnDestroy()
    {
        GameApplication.Instance.DataChanged -= FileSystem_DataChanged;
        // Runs after unsubscribing, so no change event can reach a released manager, and before
        // Dispose, which zeroes self.
        ReleaseAllDatabases(true);
        Dispose();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void ISystem.OnUpdate(double dt)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void FileSystem_DataChanged(object sender, GameApplication.DataChangedEventArgs e)
    {
        // Passes true for forceRemoveFromCache, so the cached entry for the changed file is
        // removed as well.
        ReleaseDatabase(e.FilePath, true);
    }

    [TemplateIgnore(true)]
    IntPtr INativeReference.Self
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return self; }
    }

    protected event Action Disposing
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
      {
          disposingHandler += value;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
      {
          disposingHandler -= value;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void InitSelf(IntPtr _self, bool autoDestroy = true)
    {
        self = _self;
        this.autoDestroy = autoDestroy;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CloseHandle()
    {
        // Closing keys on self rather than on disposed, so a wrapper whose pointer was never set
        // does nothing here.
        if (self != IntPtr.Zero)
        {
            // disposed is set before the handlers, so a throwing handler still blocks a second
            // Dispose while the native object survives.
            disposed = true;
            disposingHandler?.Invoke();
            // Destroys regardless of autoDestroy; that flag is already checked in Dispose.
            ColladaManager_Destruct(self);
            self = IntPtr.Zero;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IDisposable.Dispose()
    {
        Dispose();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
        // Example: after a first Dispose, disposed is true and a second call returns without
        // touching self.
        if (!disposed && autoDestroy)
        {
            Dispose2(true);
            GC.SuppressFinalize(this);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void Dispose2(bool disposing)
    {
        CloseHandle();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void ConstructNative()
    {
        // Called from the constructor, so an override runs before a derived class's constructor
        // body and cannot rely on fields set there.
        InitSelf(ColladaManager_Construct());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReleaseDatabase(string fileName)
    {
        // A null name is sent as a zero pointer; otherwise an ANSI copy is allocated with
        // StringToHGlobalAnsi and freed in the finally below.
        IntPtr fileNamePtr = fileName == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(fileName);
        try
        {
            ColladaManager_ReleaseDatabase(self, fileNamePtr);
        }
        finally
        {
            if (fileNamePtr != IntPtr.Zero) Marshal.FreeHGlobal(fileNamePtr);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReleaseDatabase(string fileName, [MarshalAs(UnmanagedType.U1)] bool forceRemoveFromCache)
    {
        IntPtr fileNamePtr = fileName == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(fileName);
        try
        {
            ColladaManager_ReleaseDatabase0(self, fileNamePtr, forceRemoveFromCache);
        }
        finally
        {
            if (fileNamePtr != IntPtr.Zero) Marshal.FreeHGlobal(fileNamePtr);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReleaseAllDatabases()
    {
        ColladaManager_ReleaseAllDatabases(self);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReleaseAllDatabases([MarshalAs(UnmanagedType.U1)] bool clearAllDatabase)
    {
        // Same call with the clearAllDatabase flag; OnDestroy passes true.
        ColladaManager_ReleaseAllDatabases0(self, clearAllDatabase);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void KeepInCache([MarshalAs(UnmanagedType.U1)] bool keep)
    {
        ColladaManager_KeepInCache(self, keep);
    }
  }
}
