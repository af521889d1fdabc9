namespace Manhattan
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Base for managed strategies driven by the native asset manager. A derived class overrides
    /// the six On* methods. Native code reaches them through the static callbacks below, which
    /// recover the instance from the handle passed back as i_weakHandle.
    /// </summary>
    public abstract class AssetManagerStrategy : System.IDisposable, INativeReference
    {
        private GCHandle m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_Uninstallation_AllocStrongGCHandleFunction = new GCHandle();
        private GCHandle m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_Uninstallation_FreeGCHandleFunction = new GCHandle();
        private GCHandle m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnInitializationOkFunction = new GCHandle();
        private GCHandle m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnInitializationErrorFunction = new GCHandle();
        private GCHandle m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnUpdateCheckOkFunction = new GCHandle();
        private GCHandle m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnUpdateCheckErrorFunction = new GCHandle();
        private GCHandle m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnSwitchedToUpdateOkFunction = new GCHandle();
        private GCHandle m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnSwitchedToUpdateErrorFunction = new GCHandle();
        /// <summary>
        /// Native code calls these as plain C function pointers, so each delegate is Cdecl to match
        /// the exported signatures.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate IntPtr AllocStrongGCHandleFunction(IntPtr i_weakHandle);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void FreeGCHandleFunction(IntPtr i_weakHandle);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void OnInitializationOkFunction(IntPtr i_weakHandle, IntPtr i_initializedContext);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void OnInitializationErrorFunction(IntPtr i_weakHandle, IntPtr i_initializationErrorContext);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void OnUpdateCheckOkFunction(IntPtr i_weakHandle, IntPtr i_updateContext);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void OnUpdateCheckErrorFunction(IntPtr i_weakHandle, IntPtr i_updateErrorContext);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void OnSwitchedToUpdateOkFunction(IntPtr i_weakHandle, IntPtr i_switchedToUpdateContext);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void OnSwitchedToUpdateErrorFunction(IntPtr i_weakHandle, IntPtr i_switchedToUpdateErrorContext);

        /// <summary>
        /// Gives native code a strong handle to the strategy behind the weak one; a zero or
        /// collected weak handle gives zero. Static_FreeGCHandle releases it.
        /// </summary>
        [MonoPInvokeCallback(typeof(AllocStrongGCHandleFunction))]
        private static IntPtr Static_AllocStrongGCHandle(IntPtr i_weakHandle)
        {
            if (i_weakHandle == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }
            object target = GCHandle.FromIntPtr(i_weakHandle).Target;
            return target == null ? IntPtr.Zero : GCHandle.ToIntPtr(GCHandle.Alloc(target));
        }

        [MonoPInvokeCallback(typeof(FreeGCHandleFunction))]
        private static void Static_FreeGCHandle(IntPtr strongHandle)
        {
            if (strongHandle != IntPtr.Zero)
            {
                GCHandle.FromIntPtr(strongHandle).Free();
            }
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void AssetManagerStrategyAdapter_Destruct(IntPtr self);

        [DoNotSerialize]
        IntPtr INativeReference.Self
        {
            get { return self; }
        }

        private IntPtr mWeakHandle;
        [DoNotSerialize]
        private IntPtr self;

        /// <summary>
        /// The callbacks are static so native code can call them with no managed receiver.
        /// i_weakHandle must be the value given to SetWeakGCHandle and not yet freed by
        /// CloseHandle, because GCHandle.FromIntPtr throws on a zero or freed handle. The cast
        /// throws InvalidCastException if the target is not an AssetManagerStrategy.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnInitializationOkFunction))]
        private static void Static_OnInitializationOk(IntPtr i_weakHandle, IntPtr i_initializedContext)
        {
            var gc = GCHandle.FromIntPtr(i_weakHandle);
            Manhattan.AssetManagerStrategy assetManagerStrategy =
                (Manhattan.AssetManagerStrategy)gc.Target;
            assetManagerStrategy.OnInitializationOk(new Manhattan.InitializedContext(i_initializedContext));
        }

        [MonoPInvokeCallback(typeof(OnInitializationErrorFunction))]
        private static void Static_OnInitializationError(IntPtr i_weakHandle, IntPtr i_initializationErrorContext)
        {
            var gc = GCHandle.FromIntPtr(i_weakHandle);
            Manhattan.AssetManagerStrategy assetManagerStrategy =
                (Manhattan.AssetManagerStrategy)gc.Target;
            assetManagerStrategy.OnInitializationError(new Manhattan.InitializationErrorContext(i_initializationErrorContext));
        }

        [MonoPInvokeCallback(typeof(OnUpdateCheckOkFunction))]
        private static void Static_OnUpdateCheckOk(IntPtr i_weakHandle, IntPtr i_updateContext)
        {
            var gc = GCHandle.FromIntPtr(i_weakHandle);
            Manhattan.AssetManagerStrategy assetManagerStrategy =
                (Manhattan.AssetManagerStrategy)gc.Target;
            assetManagerStrategy.OnUpdateCheckOk(new Manhattan.UpdateContext(i_updateContext));
        }

        [MonoPInvokeCallback(typeof(OnUpdateCheckErrorFunction))]
        private static void Static_OnUpdateCheckError(IntPtr i_weakHandle, IntPtr i_updateErrorContext)
        {
            var gc = GCHandle.FromIntPtr(i_weakHandle);
            Manhattan.AssetManagerStrategy assetManagerStrategy =
                (Manhattan.AssetManagerStrategy)gc.Target;
            assetManagerStrategy.OnUpdateCheckError(new Manhattan.UpdateErrorContext(i_updateErrorContext));
        }

        [MonoPInvokeCallback(typeof(OnSwitchedToUpdateOkFunction))]
        private static void Static_OnSwitchedToUpdateOk(IntPtr i_weakHandle, IntPtr i_switchedToUpdateContext)
        {
            var gc = GCHandle.FromIntPtr(i_weakHandle);
            Manhattan.AssetManagerStrategy assetManagerStrategy =
                (Manhattan.AssetManagerStrategy)gc.Target;
            assetManagerStrategy.OnSwitchedToUpdateOk(new Manhattan.SwitchedToUpdateContext(i_switchedToUpdateContext));
        }

        [MonoPInvokeCallback(typeof(OnSwitchedToUpdateErrorFunction))]
        private static void Static_OnSwitchedToUpdateError(IntPtr i_weakHandle, IntPtr i_switchedToUpdateErrorContext)
        {
            var gc = GCHandle.FromIntPtr(i_weakHandle);
            Manhattan.AssetManagerStrategy assetManagerStrategy =
                (Manhattan.AssetManagerStrategy)gc.Target;
            assetManagerStrategy.OnSwitchedToUpdateError(new Manhattan.SwitchedToUpdateErrorContext(i_switchedToUpdateErrorContext));
        }

        /// <summary>
        /// Each call receives a new wrapper object built around the pointer that native code passed
        /// in.
        /// </summary>
        public abstract void OnInitializationOk(Manhattan.InitializedContext i_context);

        public abstract void OnInitializationError(Manhattan.InitializationErrorContext i_context);

        public abstract void OnUpdateCheckOk(Manhattan.UpdateContext i_context);

        public abstract void OnUpdateCheckError(Manhattan.UpdateErrorContext i_context);

        public abstract void OnSwitchedToUpdateOk(Manhattan.SwitchedToUpdateContext i_context);

        public abstract void OnSwitchedToUpdateError(Manhattan.SwitchedToUpdateErrorContext i_context);

        /// <summary>
        /// Builds the native adapter wired to the static callbacks, then hands it the weak handle
        /// through which each callback finds this instance.
        /// </summary>
        public AssetManagerStrategy()
            : this(Static_AllocStrongGCHandle, Static_FreeGCHandle, Static_OnInitializationOk, Static_OnInitializationError, Static_OnUpdateCheckOk, Static_OnUpdateCheckError, Static_OnSwitchedToUpdateOk, Static_OnSwitchedToUpdateError)
        {
            SetWeakGCHandle(GCHandle.ToIntPtr(GCHandle.Alloc(this, GCHandleType.Weak)));
        }

        /// <summary>
        /// The native adapter is destroyed before the handle it was given is freed, so the adapter
        /// never holds an already freed handle. Both fields are zeroed, so a second call does
        /// nothing. Whenever self is nonzero, mWeakHandle must have been set by SetWeakGCHandle,
        /// because GCHandle.FromIntPtr throws InvalidOperationException on zero.
        /// </summary>
        private void CloseHandle()
        {
            if (IntPtr.Zero != self)
            {
                AssetManagerStrategyAdapter_Destruct(self);
                self = IntPtr.Zero;
                GCHandle.FromIntPtr(mWeakHandle).Free();
                mWeakHandle = IntPtr.Zero;
                // The callback delegates are released only once native code can no longer call them.
                foreach (GCHandle callbackHandle in new[] { m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_Uninstallation_AllocStrongGCHandleFunction, m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_Uninstallation_FreeGCHandleFunction, m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnInitializationOkFunction, m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnInitializationErrorFunction, m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnUpdateCheckOkFunction, m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnUpdateCheckErrorFunction, m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnSwitchedToUpdateOkFunction, m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnSwitchedToUpdateErrorFunction })
                {
                    if (callbackHandle.IsAllocated)
                    {
                        callbackHandle.Free();
                    }
                }
            }
        }

        void System.IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// The explicit IDisposable.Dispose forwards here, so both paths share the single-run guard
        /// in OnDispose.
        /// </summary>
        public void Dispose()
        {
            OnDispose(true);
            System.GC.SuppressFinalize(this);
        }
        protected event Action Disposing;

        private bool disposed;

        /// <summary>
        /// disposed is set before any hook runs, so a repeated or reentrant Dispose from Dispose2
        /// or a Disposing handler returns at once. The order is Dispose2, then Disposing, then
        /// CloseHandle, so both hooks still see the native adapter alive. disposing is always true,
        /// since Dispose is the only caller.
        /// </summary>
        private void OnDispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            Dispose2(disposing);
            Disposing?.Invoke();
            CloseHandle();
        }

        /// <summary>
        /// Override to release derived resources. It runs once, before the native adapter and the
        /// handle are released.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr AssetManagerStrategyAdapter_Construct_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction(AssetManagerStrategy.AllocStrongGCHandleFunction i_allocStrongGCHandleFunction, AssetManagerStrategy.FreeGCHandleFunction i_freeGCHandleFunction, AssetManagerStrategy.OnInitializationOkFunction i_onInitializationOkFunction, AssetManagerStrategy.OnInitializationErrorFunction i_onInitializationErrorFunction, AssetManagerStrategy.OnUpdateCheckOkFunction i_onUpdateCheckOkFunction, AssetManagerStrategy.OnUpdateCheckErrorFunction i_onUpdateCheckErrorFunction, AssetManagerStrategy.OnSwitchedToUpdateOkFunction i_onSwitchedToUpdateOkFunction, AssetManagerStrategy.OnSwitchedToUpdateErrorFunction i_onSwitchedToUpdateErrorFunction);

        /// <summary>
        /// Called from the internal constructor, so an override runs before the derived class's
        /// constructor body and must not read fields that body sets.
        /// </summary>
        internal virtual void ConstructNative(
            AllocStrongGCHandleFunction i_allocStrongGCHandleFunction,
            AssetManagerStrategy.FreeGCHandleFunction i_freeGCHandleFunction,
            AssetManagerStrategy.OnInitializationOkFunction i_onInitializationOkFunction,
            AssetManagerStrategy.OnInitializationErrorFunction i_onInitializationErrorFunction,
            AssetManagerStrategy.OnUpdateCheckOkFunction i_onUpdateCheckOkFunction,
            AssetManagerStrategy.OnUpdateCheckErrorFunction i_onUpdateCheckErrorFunction,
            AssetManagerStrategy.OnSwitchedToUpdateOkFunction i_onSwitchedToUpdateOkFunction,
            AssetManagerStrategy.OnSwitchedToUpdateErrorFunction i_onSwitchedToUpdateErrorFunction
        )
        {
            // Each delegate is rooted here, so its function pointer stays valid while native code
            // holds it.
            m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_Uninstallation_AllocStrongGCHandleFunction = GCHandle.Alloc(i_allocStrongGCHandleFunction);
            m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_Uninstallation_FreeGCHandleFunction = GCHandle.Alloc(i_freeGCHandleFunction);
            m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnInitializationOkFunction = GCHandle.Alloc(i_onInitializationOkFunction);
            m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnInitializationErrorFunction = GCHandle.Alloc(i_onInitializationErrorFunction);
            m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnUpdateCheckOkFunction = GCHandle.Alloc(i_onUpdateCheckOkFunction);
            m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnUpdateCheckErrorFunction = GCHandle.Alloc(i_onUpdateCheckErrorFunction);
            m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnSwitchedToUpdateOkFunction = GCHandle.Alloc(i_onSwitchedToUpdateOkFunction);
            m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnSwitchedToUpdateErrorFunction = GCHandle.Alloc(i_onSwitchedToUpdateErrorFunction);
            self = AssetManagerStrategyAdapter_Construct_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction(i_allocStrongGCHandleFunction, i_freeGCHandleFunction, i_onInitializationOkFunction, i_onInitializationErrorFunction, i_onUpdateCheckOkFunction, i_onUpdateCheckErrorFunction, i_onSwitchedToUpdateOkFunction, i_onSwitchedToUpdateErrorFunction);
        }

        /// <summary>
        /// Builds a native adapter wired to the given callbacks. SetWeakGCHandle must still be
        /// called before any callback can find this instance.
        /// </summary>
        internal AssetManagerStrategy(
            AllocStrongGCHandleFunction i_allocStrongGCHandleFunction,
            AssetManagerStrategy.FreeGCHandleFunction i_freeGCHandleFunction,
            AssetManagerStrategy.OnInitializationOkFunction i_onInitializationOkFunction,
            AssetManagerStrategy.OnInitializationErrorFunction i_onInitializationErrorFunction,
            AssetManagerStrategy.OnUpdateCheckOkFunction i_onUpdateCheckOkFunction,
            AssetManagerStrategy.OnUpdateCheckErrorFunction i_onUpdateCheckErrorFunction,
            AssetManagerStrategy.OnSwitchedToUpdateOkFunction i_onSwitchedToUpdateOkFunction,
            AssetManagerStrategy.OnSwitchedToUpdateErrorFunction i_onSwitchedToUpdateErrorFunction
        )
        {
            this.ConstructNative(i_allocStrongGCHandleFunction, i_freeGCHandleFunction, i_onInitializationOkFunction, i_onInitializationErrorFunction, i_onUpdateCheckOkFunction, i_onUpdateCheckErrorFunction, i_onSwitchedToUpdateOkFunction, i_onSwitchedToUpdateErrorFunction);
        }

        /// <summary>
        /// Wraps an existing native adapter. mWeakHandle stays zero until SetWeakGCHandle is
        /// called.
        /// </summary>
        internal AssetManagerStrategy(IntPtr _self)
        {
            self = _self;
        }

        /// <summary>
        /// Only assigns. An adapter previously held in self is not destroyed here.
        /// </summary>
        internal void InitSelf(IntPtr _self)
        {
            self = _self;
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void AssetManagerStrategyAdapter_SetWeakGCHandle(IntPtr self, IntPtr i_weakHandle);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        private static extern bool AssetManagerStrategyAdapter_IsAlreadyOwned(IntPtr self);

        /// <summary>
        /// The handle is stored so CloseHandle can free it, and it is passed to native code, which
        /// hands it back as i_weakHandle in every callback. self must already hold the adapter,
        /// since it is passed on unchecked.
        /// </summary>
        internal void SetWeakGCHandle(IntPtr i_weakHandle)
        {
            mWeakHandle=i_weakHandle; {
                AssetManagerStrategyAdapter_SetWeakGCHandle(this.self, i_weakHandle);
            }
        }
    }
}
