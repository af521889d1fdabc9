/*
 * Lets a managed subclass receive asset installation events from a native adapter object. The
 * public constructor wraps static callback methods in delegates and holds each delegate with a
 * strong GC handle. It passes the delegates to the native constructor, then creates a weak GC
 * handle to the strategy and gives its address to the adapter. Each static callback resolves the
 * weak handle back to the strategy and forwards to the matching abstract method, with a new
 * context object wrapping the native context pointer. Disposal destructs the adapter first and
 * only then frees the delegate handles and the weak handle it was given.
 */
using System.Runtime.CompilerServices;

namespace Manhattan {
    using System;
    using System.Runtime.InteropServices;

    public abstract partial class InstallationStrategy : IDisposable, INativeReference {
        /// <summary>
        /// Pointer to the native adapter. It is zero before construction and after Dispose2
        /// destructs the adapter.
        /// </summary>
        [DoNotSerialize] private protected nint self;
        /// <summary>
        /// Strong handles that keep each delegate passed to native code reachable, because the
        /// function pointer marshalled from a delegate stays valid only while that delegate is
        /// alive. They are default (not allocated) when the instance was built from a bare pointer.
        /// </summary>
        private GCHandle m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_Uninstallation_AllocStrongGCHandleFunction;
        private GCHandle m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_Uninstallation_FreeGCHandleFunction;
        /// <summary>
        /// The remaining six handles follow the same rule for the event callbacks, one handle per
        /// delegate.
        /// </summary>
        private GCHandle m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnReadyForDownloadFunction;
        private GCHandle m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnDownloadErrorFunction;
        private GCHandle m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnReadyForPostProcessFunction;
        private GCHandle m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnPostProcessErrorFunction;
        private GCHandle m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnDownloadStartedFunction;
        private GCHandle m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnInstalledFunction;
        /// <summary>
        /// Address of a weak GC handle to this strategy. Being weak, it lets the strategy be
        /// collected even though native code holds the address. It is zero until ConstructNative
        /// runs and again after disposal.
        /// </summary>
        private nint mWeakHandle;
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void InstallationStrategyAdapter_Destruct(nint self);
        
        /// <summary>
        /// Takes the eight callbacks in the same order as ConstructNative and returns the new
        /// adapter pointer, which is stored in self.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern nint InstallationStrategyAdapter_Construct_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction
            (
                InstallationStrategy.AllocStrongGCHandleFunction i_allocStrongGCHandleFunction,
                InstallationStrategy.FreeGCHandleFunction i_freeGCHandleFunction,
                InstallationStrategy.OnReadyForDownloadFunction i_onReadyForDownloadFunction,
                InstallationStrategy.OnDownloadErrorFunction i_onDownloadErrorFunction,
                InstallationStrategy.OnReadyForPostProcessFunction i_onReadyForPostProcessFunction,
                InstallationStrategy.OnPostProcessErrorFunction i_onPostProcessErrorFunction,
                InstallationStrategy.OnDownloadStartedFunction i_onDownloadStartedFunction,
                InstallationStrategy.OnInstalledFunction i_onInstalledFunction
            );
        
        /// <summary>
        /// The static callbacks treat their i_weakHandle argument as a handle of this kind.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void InstallationStrategyAdapter_SetWeakGCHandle(nint self, nint i_weakHandle);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool InstallationStrategyAdapter_IsAlreadyOwned(nint self);
        

        /// <summary>
        /// The abstract hooks are reached only through the static callbacks, and only while the
        /// weak handle's target is still alive. Each call gets a freshly built context object that
        /// wraps the native pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract void OnReadyForDownload(AssetReadyForDownloadContext i_context);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract void OnDownloadError(AssetDownloadErrorContext i_context);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract void OnReadyForPostProcess(AssetReadyForPostProcessContext i_context);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract void OnPostProcessError(AssetPostProcessErrorContext i_context);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract void OnDownloadStarted(AssetDownloadStartedContext i_context);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract void OnInstalled(AssetInstalledContext i_context);
        
        /// <summary>
        /// Explicit interface member, so the raw pointer is reachable only through an
        /// INativeReference cast. MetaData.AddAsset reads another object's pointer the same way.
        /// </summary>
        [DoNotSerialize]
        nint INativeReference.Self {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.self; }
        }

        /// <summary>
        /// Raised at the start of Dispose2, before the adapter is destructed, so subscribers can
        /// still use the native object.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.NoInlining)]
        protected event Action Disposing;

        /// <summary>
        /// Wraps an existing pointer without creating delegates or a weak handle, so disposing this
        /// instance only destructs the adapter. A zero pointer is logged, not rejected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal InstallationStrategy(nint _self) {
            this.self = _self;

            if (this.self == IntPtr.Zero)
            {
                ManhattanLog.LogPossibleProblem("inside InstallationStrategy() " +
                    "constructor, _self is nint.Zero.");
            }
            
            this.CloseHandle();
        }

        /// <summary>
        /// Overwrites the pointer without destructing the previous adapter; the caller keeps
        /// responsibility for the old one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitSelf(nint _self) {
            this.self = _self;

            if (this.self == IntPtr.Zero)
            {
                ManhattanLog.LogPossibleProblem("inside " + 
                    "InstallationStrategy::InitSelf(), _self is nint.Zero.");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle() {
        }
        

        /// <summary>
        /// Both the interface path and the public path go through OnDispose(true), so the guard
        /// there applies to either.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose() {
            this.OnDispose(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() {
            this.OnDispose(true);
        }

        /// <summary>
        /// Set only after Dispose2 returns, so teardown runs at most once. If Dispose2 throws, the
        /// flag stays false and a later Dispose runs it again.
        /// </summary>
        private bool disposed;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDispose(bool disposing) {
            if (this.disposed != true) {
                this.Dispose2(disposing);
                this.disposed = true;
            }
        }

        /// <summary>
        /// With disposing true, teardown runs in this order: Disposing subscribers, then the
        /// native adapter, then the delegate handles, then the weak handle. With disposing false,
        /// nothing is released.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing) {
            if (disposing) {
                // Copied to a local before the null check, so a subscriber removed at the same
                // moment cannot turn the call into a null invocation.
                Action disposing_ = this.Disposing;
                if (disposing_ != null) {
                    disposing_();
                }

                // The original pointer is kept in self_ because self is zeroed next, and the check
                // further down needs to know whether an adapter existed.
                nint self_ = this.self;
                if (self_ != IntPtr.Zero) {
                    InstallationStrategy.InstallationStrategyAdapter_Destruct(self_);
                    this.self = IntPtr.Zero;
                }

                // Each IsAllocated guard covers instances built from a bare pointer, where the
                // handles are still default and Free would fail.
                if (this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_Uninstallation_AllocStrongGCHandleFunction.IsAllocated) {
                    this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_Uninstallation_AllocStrongGCHandleFunction.Free();
                }

                if (this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_Uninstallation_FreeGCHandleFunction.IsAllocated) {
                    this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_Uninstallation_FreeGCHandleFunction.Free();
                }

                if (this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnReadyForDownloadFunction.IsAllocated) {
                    this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnReadyForDownloadFunction.Free();
                }

                if (this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnDownloadErrorFunction.IsAllocated) {
                    this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnDownloadErrorFunction.Free();
                }

                if (this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnReadyForPostProcessFunction.IsAllocated) {
                    this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnReadyForPostProcessFunction.Free();
                }

                if (this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnPostProcessErrorFunction.IsAllocated) {
                    this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnPostProcessErrorFunction.Free();
                }

                if (this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnDownloadStartedFunction.IsAllocated) {
                    this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnDownloadStartedFunction.Free();
                }

                if (this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnInstalledFunction.IsAllocated) {
                    this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnInstalledFunction.Free();
                }

                // The GCHandle is rebuilt from its stored address in order to free it. Zeroing the
                // address keeps any later pass from freeing it a second time.
                if (this.mWeakHandle != IntPtr.Zero) {
                    GCHandle weakGCHandle = 
                        GCHandle.FromIntPtr(this.mWeakHandle);
                    weakGCHandle.Free();
                    weakGCHandle = default(GCHandle);
                    mWeakHandle = IntPtr.Zero;
                }


                // By this point the delegate and weak handles are already freed, so a zero pointer
                // here only produces a log entry.
                if (self_ == IntPtr.Zero) {
                    ManhattanLog.LogPossibleProblem("inside " + 
                        "InstallationStrategy::Dispose2(bool " +
                        "disposing), self is nint.Zero");
                    this.CloseHandle();
                    return;
                }
            }
            this.CloseHandle();
        }
        
        /// <summary>
        /// Virtual and called from the constructor, so an override runs before the derived
        /// constructor's body. Steps: hold the delegates, construct the adapter, then register the
        /// weak handle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void ConstructNative(
            InstallationStrategy.AllocStrongGCHandleFunction i_allocStrongGCHandleFunction,
            InstallationStrategy.FreeGCHandleFunction i_freeGCHandleFunction,
            InstallationStrategy.OnReadyForDownloadFunction i_onReadyForDownloadFunction, 
            InstallationStrategy.OnDownloadErrorFunction i_onDownloadErrorFunction, 
            InstallationStrategy.OnReadyForPostProcessFunction i_onReadyForPostProcessFunction, 
            InstallationStrategy.OnPostProcessErrorFunction i_onPostProcessErrorFunction, 
            InstallationStrategy.OnDownloadStartedFunction i_onDownloadStartedFunction, 
            InstallationStrategy.OnInstalledFunction i_onInstalledFunction
        ) {
            // Each delegate is held with a normal (strong) handle before native code receives it,
            // so collection cannot happen between marshalling and storage.
            this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_Uninstallation_AllocStrongGCHandleFunction = GCHandle.Alloc(i_allocStrongGCHandleFunction);
            this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_Uninstallation_FreeGCHandleFunction = GCHandle.Alloc(i_freeGCHandleFunction);
            this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnReadyForDownloadFunction = GCHandle.Alloc(i_onReadyForDownloadFunction);
            this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnDownloadErrorFunction = GCHandle.Alloc(i_onDownloadErrorFunction);
            this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnReadyForPostProcessFunction = GCHandle.Alloc(i_onReadyForPostProcessFunction);
            this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnPostProcessErrorFunction = GCHandle.Alloc(i_onPostProcessErrorFunction);
            this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnDownloadStartedFunction = GCHandle.Alloc(i_onDownloadStartedFunction);
            this.m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnInstalledFunction = GCHandle.Alloc(i_onInstalledFunction);

            // Must come before SetWeakGCHandle, which passes this.self to native code.
            this.self = InstallationStrategyAdapter_Construct_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction(
                i_allocStrongGCHandleFunction,
                i_freeGCHandleFunction,
                i_onReadyForDownloadFunction,
                i_onDownloadErrorFunction,
                i_onReadyForPostProcessFunction,
                i_onPostProcessErrorFunction,
                i_onDownloadStartedFunction,
                i_onInstalledFunction
            );

            // A weak handle to this strategy, stored as an address. Native code can turn it into a
            // strong one through the AllocStrongGCHandle callback when it needs the strategy kept
            // alive.
            this.mWeakHandle = GCHandle.ToIntPtr(GCHandle.Alloc(this, GCHandleType.Weak));
            this.SetWeakGCHandle(this.mWeakHandle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal InstallationStrategy(
            InstallationStrategy.AllocStrongGCHandleFunction i_allocStrongGCHandleFunction,
            InstallationStrategy.FreeGCHandleFunction i_freeGCHandleFunction,
            InstallationStrategy.OnReadyForDownloadFunction i_onReadyForDownloadFunction, 
            InstallationStrategy.OnDownloadErrorFunction i_onDownloadErrorFunction, 
            InstallationStrategy.OnReadyForPostProcessFunction i_onReadyForPostProcessFunction, 
            InstallationStrategy.OnPostProcessErrorFunction i_onPostProcessErrorFunction, 
            InstallationStrategy.OnDownloadStartedFunction i_onDownloadStartedFunction, 
            InstallationStrategy.OnInstalledFunction i_onInstalledFunction
        ) {
            this.ConstructNative(
                i_allocStrongGCHandleFunction,
                i_freeGCHandleFunction,
                i_onReadyForDownloadFunction,
                i_onDownloadErrorFunction,
                i_onReadyForPostProcessFunction,
                i_onPostProcessErrorFunction,
                i_onDownloadStartedFunction,
                i_onInstalledFunction
            );
        }
        
        /// <summary>
        /// Requires self to already hold the adapter pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetWeakGCHandle(nint i_weakHandle) {
            InstallationStrategyAdapter_SetWeakGCHandle(this.self, i_weakHandle);
        }
        
        /// <summary>
        /// Constructor used by subclasses. Each instance creates its own eight delegates over the
        /// same static methods. The statics find the right instance through the weak handle rather
        /// than through a captured this.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InstallationStrategy() : this(
            new AllocStrongGCHandleFunction(Static_AllocStrongGCHandle),
            new FreeGCHandleFunction(Static_FreeGCHandle),
            new OnReadyForDownloadFunction(Static_OnReadyForDownload),
            new OnDownloadErrorFunction(Static_OnDownloadError),
            new OnReadyForPostProcessFunction(Static_OnReadyForPostProcess),
            new OnPostProcessErrorFunction(Static_OnPostProcessError),
            new OnDownloadStartedFunction(Static_OnDownloadStarted),
            new OnInstalledFunction(Static_OnInstalled)
        ) {}

        #region Static Callback Methods
        /// <summary>
        /// Gives native code a strong handle to the strategy behind the weak one, so the strategy
        /// stays alive while native code holds it. Static_FreeGCHandle releases it. A zero or
        /// collected weak handle gives zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoPInvokeCallback(typeof(InstallationStrategy.AllocStrongGCHandleFunction))]
        private static nint Static_AllocStrongGCHandle(nint i_weakHandle) {
            // A zero weak handle yields zero and allocates nothing.
            if (i_weakHandle == System.IntPtr.Zero)
            {
                return System.IntPtr.Zero;
            }

            // Example: if the strategy is still alive, Target is the strategy and a new normal
            // handle's address is returned. If the strategy was collected, Target is null and zero
            // is returned. Each successful call allocates a separate handle, so each one needs its
            // own matching free.
            object target = GCHandle.FromIntPtr(i_weakHandle).Target;
            return target == null ? System.IntPtr.Zero : GCHandle.ToIntPtr(GCHandle.Alloc(target));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoPInvokeCallback(typeof(InstallationStrategy.FreeGCHandleFunction))]
        private static void Static_FreeGCHandle(nint i_strongHandle) {
            // Zero is ignored, which matches the zero that Static_AllocStrongGCHandle returns for
            // a dead or missing target.
            if (i_strongHandle == System.IntPtr.Zero)
            {
                return;
            }
            
            // Freeing the handle removes the strong root taken in Static_AllocStrongGCHandle, so
            // the strategy becomes collectable again unless something else references it.
            GCHandle strongGCHandle = GCHandle.FromIntPtr(i_strongHandle);
            strongGCHandle.Free();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoPInvokeCallback(typeof(InstallationStrategy.OnReadyForDownloadFunction))]
        private static void Static_OnReadyForDownload(nint i_weakHandle, nint i_assetReadyForDownloadContext) {
            // All six event callbacks share this pattern: a zero handle returns at once, and the
            // call is dropped silently.
            if (i_weakHandle == System.IntPtr.Zero)
            {
                return;
            }
            
            GCHandle weakGCHandle = GCHandle.FromIntPtr(i_weakHandle);
            
            
            
            // If the strategy has already been collected, Target is null and the event is dropped
            // without any error.
            if (weakGCHandle.Target != null) {
                ((InstallationStrategy)weakGCHandle.Target).OnReadyForDownload(new AssetReadyForDownloadContext(i_assetReadyForDownloadContext));
            }
        }
        
        /// <summary>
        /// Forwards download errors using the same guard and resolve steps as the other callbacks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoPInvokeCallback(typeof(InstallationStrategy.OnDownloadErrorFunction))]
        private static void Static_OnDownloadError(nint i_weakHandle, nint i_assetDownloadErrorContext) {
            if (i_weakHandle == System.IntPtr.Zero)
            {
                return;
            }
            
            GCHandle weakGCHandle = GCHandle.FromIntPtr(i_weakHandle);
            
            
            
            // A collected target drops the error silently, so no managed code observes it.
            if (weakGCHandle.Target != null) {
                ((InstallationStrategy)weakGCHandle.Target).OnDownloadError(new AssetDownloadErrorContext(i_assetDownloadErrorContext));
            }
        }
        
        /// <summary>
        /// Same pattern as the other callbacks, for the ready-for-post-process event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoPInvokeCallback(typeof(InstallationStrategy.OnReadyForPostProcessFunction))]
        private static void Static_OnReadyForPostProcess(nint i_weakHandle, nint i_assetReadyForPostProcessContext) {
            if (i_weakHandle == System.IntPtr.Zero)
            {
                return;
            }
            
            GCHandle weakGCHandle = GCHandle.FromIntPtr(i_weakHandle);
            
            
            
            if (weakGCHandle.Target != null) {
                ((InstallationStrategy)weakGCHandle.Target).OnReadyForPostProcess(new AssetReadyForPostProcessContext(i_assetReadyForPostProcessContext));
            }
        }
        
        /// <summary>
        /// Same pattern as the other callbacks, for post-process errors.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoPInvokeCallback(typeof(InstallationStrategy.OnPostProcessErrorFunction))]
        private static void Static_OnPostProcessError(nint i_weakHandle, nint i_assetPostProcessErrorContext) {
            if (i_weakHandle == System.IntPtr.Zero)
            {
                return;
            }
            
            GCHandle weakGCHandle = GCHandle.FromIntPtr(i_weakHandle);
            
            
            
            if (weakGCHandle.Target != null) {
                ((InstallationStrategy)weakGCHandle.Target).OnPostProcessError(new AssetPostProcessErrorContext(i_assetPostProcessErrorContext));
            }
        }
        
        /// <summary>
        /// Same pattern as the other callbacks, for the download-started event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoPInvokeCallback(typeof(InstallationStrategy.OnDownloadStartedFunction))]
        private static void Static_OnDownloadStarted(nint i_weakHandle, nint i_assetDownloadStartedContext) {
            if (i_weakHandle == System.IntPtr.Zero)
            {
                return;
            }
            
            GCHandle weakGCHandle = GCHandle.FromIntPtr(i_weakHandle);
            
            
            
            if (weakGCHandle.Target != null) {
                ((InstallationStrategy)weakGCHandle.Target).OnDownloadStarted(new AssetDownloadStartedContext(i_assetDownloadStartedContext));
            }
        }
        
        /// <summary>
        /// Same pattern as the other callbacks, for the installed event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoPInvokeCallback(typeof(InstallationStrategy.OnInstalledFunction))]
        private static void Static_OnInstalled(nint i_weakHandle, nint i_assetInstalledContext) {
            if (i_weakHandle == System.IntPtr.Zero)
            {
                return;
            }
            
            GCHandle weakGCHandle = GCHandle.FromIntPtr(i_weakHandle);
            
            
            
            if (weakGCHandle.Target != null) {
                ((InstallationStrategy)weakGCHandle.Target).OnInstalled(new AssetInstalledContext(i_assetInstalledContext));
            }
        }
        #endregion
        /// <summary>
        /// Delegate shapes for the native constructor. The two handle functions deal only in handle
        /// addresses. Each event function receives the weak handle first and the native context
        /// pointer second.
        /// </summary>
        public delegate nint AllocStrongGCHandleFunction(nint i_weakHandle);
        public delegate void FreeGCHandleFunction(nint i_strongHandle);
        public delegate void OnReadyForDownloadFunction(nint i_weakHandle, nint i_assetReadyForDownloadContext);
        public delegate void OnDownloadErrorFunction(nint i_weakHandle, nint i_assetDownloadErrorContext);
        public delegate void OnReadyForPostProcessFunction(nint i_weakHandle, nint i_assetReadyForPostProcessContext);
        public delegate void OnPostProcessErrorFunction(nint i_weakHandle, nint i_assetPostProcessErrorContext);
        public delegate void OnDownloadStartedFunction(nint i_weakHandle, nint i_assetDownloadStartedContext);
        public delegate void OnInstalledFunction(nint i_weakHandle, nint i_assetInstalledContext);
    }
}
