/*
 * Wraps a native update context that holds a current and a new version, lists the assets of either
 * version, and switches to the new version. Asset queries do not pass the caller's delegates to
 * native code. Each query instead passes GCHandle pointers to them, and two fixed static callbacks
 * turn those pointers back into the delegates and call them. The static callbacks are registered
 * at construction and kept alive by two handle fields until CloseHandle frees them. Per-query
 * handles live only for the span of one GetCurrentAssets or GetNewAssets call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Manhattan
{
  public class UpdateContext : IDisposable, INativeReference {
    [DoNotSerialize]
    private IntPtr self;
    private Action disposingHandler;
    private bool disposed;
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_Destruct")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern void UpdateContextAdapter_Destruct(IntPtr self);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_SetCallbackInformation")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern void UpdateContextAdapter_SetCallbackInformation(IntPtr self, SelectorFunction i_selectorFunction, SorterFunction i_sorterFunction);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_GetCurrentVersion")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern uint UpdateContextAdapter_GetCurrentVersion(IntPtr self);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_GetNewVersion")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern uint UpdateContextAdapter_GetNewVersion(IntPtr self);
    /// <summary>
    /// Native code fills arrayItems with a block of size pointers, which the caller hands back to
    /// the matching _DeleteMemory call once it has read them.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_GetCurrentAssets")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern void UpdateContextAdapter_GetCurrentAssets(IntPtr self, IntPtr i_selectorDelegateGCHandle, IntPtr i_sorterDelegateGCHandle, ref IntPtr arrayItems, ref int size);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_GetCurrentAssets_DeleteMemory")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern void UpdateContextAdapter_GetCurrentAssets_DeleteMemory(IntPtr arrayItems);
    /// <summary>
    /// Variant without selector and sorter handles, with the same two out parameters.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_GetCurrentAssets0")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern void UpdateContextAdapter_GetCurrentAssets0(IntPtr self, ref IntPtr arrayItems, ref int size);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_GetCurrentAssets0_DeleteMemory")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern void UpdateContextAdapter_GetCurrentAssets0_DeleteMemory(IntPtr arrayItems);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_GetNewAssets")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern void UpdateContextAdapter_GetNewAssets(IntPtr self, IntPtr i_selectorDelegateGCHandle, IntPtr i_sorterDelegateGCHandle, ref IntPtr arrayItems, ref int size);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_GetNewAssets_DeleteMemory")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern void UpdateContextAdapter_GetNewAssets_DeleteMemory(IntPtr arrayItems);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_GetNewAssets0")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern void UpdateContextAdapter_GetNewAssets0(IntPtr self, ref IntPtr arrayItems, ref int size);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_GetNewAssets0_DeleteMemory")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern void UpdateContextAdapter_GetNewAssets0_DeleteMemory(IntPtr arrayItems);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_IsUpdate")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool UpdateContextAdapter_IsUpdate(IntPtr self);
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_SwitchTo")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern IntPtr UpdateContextAdapter_SwitchTo(IntPtr self);
    /// <summary>
    /// Takes the cancel option by value as its second argument.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "UpdateContextAdapter_SwitchTo0")]
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private static extern IntPtr UpdateContextAdapter_SwitchTo0(IntPtr self, CancelActiveInstallationsOption i_cancelActiveInstallationsOption);
    /// <summary>
    /// Keeps the static selector callback reachable for native code until CloseHandle frees it.
    /// </summary>
    GCHandle m_gcHandle_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SelectorFunction;
    /// <summary>
    /// Keeps the static sorter callback reachable for native code in the same way.
    /// </summary>
    GCHandle m_gcHandle_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SorterFunction;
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
    /// The caller's per-candidate test, which native code reaches through Static_Selector.
    /// </summary>
    public delegate bool Selector(AssetInfo i_candidate);

    /// <summary>
    /// Native-facing form: the first argument is the GCHandle pointer of the query's Selector, the
    /// second is the candidate's native pointer.
    /// </summary>
    internal delegate bool SelectorFunction(IntPtr i_selectorDelegateGCHandle, IntPtr i_assetInfo);

    /// <summary>
    /// The caller's pairwise comparison, which native code reaches through Static_Sorter.
    /// </summary>
    public delegate bool Sorter(AssetInfo i_first, AssetInfo i_second);

    /// <summary>
    /// Native-facing form: the sorter's GCHandle pointer, then the two assets' native pointers.
    /// </summary>
    internal delegate bool SorterFunction(IntPtr i_sorterDelegateGCHandle, IntPtr i_firstAssetInfo, IntPtr i_secondAssetInfo);
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal UpdateContext(IntPtr _self) {
      // InitSelf must run first, because OnInitSelf passes self to native code when it registers
      // the callbacks.
      InitSelf(_self);
      OnInitSelf();
    }
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    private void OnInitSelf() {
      // The query callbacks are rooted here, so native code can call them for this context's
      // lifetime.
      m_gcHandle_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SelectorFunction = GCHandle.Alloc((SelectorFunction)Static_Selector);
      m_gcHandle_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SorterFunction = GCHandle.Alloc((SorterFunction)Static_Sorter);
      // The delegates are read back from each handle's Target, so the instances passed to native
      // code are the same ones the handles keep alive.
      SetCallbackInformation((SelectorFunction)m_gcHandle_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SelectorFunction.Target, (SorterFunction)m_gcHandle_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SorterFunction.Target);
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
      if (m_gcHandle_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SelectorFunction.IsAllocated)
        m_gcHandle_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SelectorFunction.Free();
      if (m_gcHandle_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SorterFunction.IsAllocated)
        m_gcHandle_SetCallbackInformationSelectorFunction_SorterFunction_UpdateContext_SorterFunction.Free();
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
      // The native object is destructed while the callback handles are still allocated, so the
      // callbacks stay valid until it is gone.
      UpdateContextAdapter_Destruct(self);
      CloseHandle();
    }
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal void SetCallbackInformation(SelectorFunction i_selectorFunction, SorterFunction i_sorterFunction) {
      // Native code receives the two static callbacks here; each later query supplies the handles
      // those callbacks dereference.
      UpdateContextAdapter_SetCallbackInformation(self, i_selectorFunction, i_sorterFunction);
    }
    public uint CurrentVersion {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get {
        // Read from native code on every access.
        return UpdateContextAdapter_GetCurrentVersion(self);
      }
    }

    public uint NewVersion {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get {
        // Read from native code on every access, like CurrentVersion.
        return UpdateContextAdapter_GetNewVersion(self);
      }
    }

    /// <summary>
    /// True when the new version differs from the current one.
    /// </summary>
    public bool IsUpdate {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get {
        // Evaluated by native code on each read, not stored on the managed side.
        return UpdateContextAdapter_IsUpdate(self);
      }
    }

    /// <summary>
    /// Switches to the new version; the strategy hears the outcome.
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public Result SwitchTo() {
      // Wraps the returned pointer in a new Result.
      return new Result(UpdateContextAdapter_SwitchTo(self));
    }

    /// <summary>
    /// Takes the fresh table of contents: switches to the new version and tells the caller the
    /// outcome.
    /// </summary>
    public void DownloadFreshToc(Action<IResult> i_onFinished) {
      // Calls i_onFinished synchronously with the Result of SwitchTo. If i_onFinished is null, the
      // throw comes after the switch has already run.
      i_onFinished(SwitchTo());
    }

    /// <summary>
    /// Switches to the new version, cancelling the active installations or letting them run.
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public Result SwitchTo(CancelActiveInstallationsOption i_cancelActiveInstallationsOption) {
      // Same as SwitchTo, with the cancel option passed through to native code.
      return new Result(UpdateContextAdapter_SwitchTo0(self, i_cancelActiveInstallationsOption));
    }

    /// <summary>
    /// The current version's assets that the selector picks, in the sorter's order.
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public AssetInfo[] GetCurrentAssets(Selector i_selector, Sorter i_sorter) {
      // Both delegates are kept alive by handles for this call only. Native code calls
      // Static_Selector and Static_Sorter with these handle pointers while the query runs.
      GCHandle selectorHandle = GCHandle.Alloc(i_selector);
      GCHandle sorterHandle = GCHandle.Alloc(i_sorter);
      try {
        IntPtr arrayItems = IntPtr.Zero;
        int size = 0;
        // arrayItems and size start at zero, so if native code leaves them unchanged, the result
        // is an empty array.
        UpdateContextAdapter_GetCurrentAssets(self, GCHandle.ToIntPtr(selectorHandle), GCHandle.ToIntPtr(sorterHandle), ref arrayItems, ref size);
        // Wrappers are built before the block is released, because their pointers are read out of
        // it.
        AssetInfo[] assets = AssetInfosFromArray(arrayItems, size);
        UpdateContextAdapter_GetCurrentAssets_DeleteMemory(arrayItems);
        return assets;
      } finally {
        // finally frees both handles even if the native call or the conversion throws.
        selectorHandle.Free();
        sorterHandle.Free();
      }
    }

    /// <summary>
    /// The new version's assets that the selector picks, in the sorter's order.
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public AssetInfo[] GetNewAssets(Selector i_selector, Sorter i_sorter) {
      GCHandle selectorHandle = GCHandle.Alloc(i_selector);
      GCHandle sorterHandle = GCHandle.Alloc(i_sorter);
      try {
        IntPtr arrayItems = IntPtr.Zero;
        int size = 0;
        // Same flow as GetCurrentAssets, but it queries the new version's assets and releases the
        // block through the new-assets _DeleteMemory.
        UpdateContextAdapter_GetNewAssets(self, GCHandle.ToIntPtr(selectorHandle), GCHandle.ToIntPtr(sorterHandle), ref arrayItems, ref size);
        AssetInfo[] assets = AssetInfosFromArray(arrayItems, size);
        UpdateContextAdapter_GetNewAssets_DeleteMemory(arrayItems);
        return assets;
      } finally {
        selectorHandle.Free();
        sorterHandle.Free();
      }
    }

    /// <summary>
    /// Wraps each of the size AssetInfo pointers in a native array; the wrappers own them.
    /// </summary>
    private static AssetInfo[] AssetInfosFromArray(IntPtr i_arrayItems, int i_size) {
      // Example: size 3 in a 64-bit process reads pointers at byte offsets 0, 8 and 16. A negative
      // size makes the array allocation throw.
      AssetInfo[] assets = new AssetInfo[i_size];
      for (int i = 0; i < i_size; i++)
        assets[i] = new AssetInfo(Marshal.ReadIntPtr(i_arrayItems, i * IntPtr.Size));
      return assets;
    }

    /// <summary>
    /// Native code asks whether a candidate belongs to a query; the handle is the query's
    /// Selector and the candidate stays owned by native code.
    /// </summary>
    [MonoPInvokeCallback(typeof(SelectorFunction))]
    private static bool Static_Selector(IntPtr i_selectorDelegateGCHandle, IntPtr i_assetInfo) {
      // Static so native code can call it without an instance; the query's state travels in the
      // handle pointer instead. The handle's Target is cast back to Selector and called with a new
      // AssetInfo wrapper.
      return ((Selector)GCHandle.FromIntPtr(i_selectorDelegateGCHandle).Target)(new AssetInfo(i_assetInfo));
    }

    /// <summary>
    /// Native code asks whether the first asset goes before the second; the handle is the
    /// query's Sorter.
    /// </summary>
    [MonoPInvokeCallback(typeof(SorterFunction))]
    private static bool Static_Sorter(IntPtr i_sorterDelegateGCHandle, IntPtr i_firstAssetInfo, IntPtr i_secondAssetInfo) {
      // Two new AssetInfo wrappers are created on every comparison, one for each argument.
      return ((Sorter)GCHandle.FromIntPtr(i_sorterDelegateGCHandle).Target)(new AssetInfo(i_firstAssetInfo), new AssetInfo(i_secondAssetInfo));
    }
  }
}
