/*
 * Groups static predicates that ask native code whether one asset belongs to a category: active,
 * mandatory, indexed, on-demand, or any asset. Each predicate passes the asset's native pointer
 * through INativeReference and returns the native one-byte boolean. The instance side only holds a
 * native pointer, a Disposing event and a Dispose pattern. The static predicates need no instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Manhattan
{
    public  class CommonAssetSelector
        : System.IDisposable, INativeReference
    {
        /// <summary>
        /// Native address of the wrapped object; Zero means no native object is attached.
        /// </summary>
        [global::Manhattan.DoNotSerialize]
        private System.IntPtr self = System.IntPtr.Zero;
        /// <summary>
        /// Handlers registered through the Disposing event, combined into one multicast delegate.
        /// </summary>
        private System.Action disposingHandlers;
        /// <summary>
        /// Set by Dispose2 so that later calls return at once.
        /// </summary>
        private bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern void CommonAssetSelectorAdapter_Destruct(System.IntPtr self);
        /// <summary>
        /// U1 makes the runtime read the native return as a single byte, with nonzero meaning true,
        /// rather than the four-byte BOOL default.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool CommonAssetSelectorAdapter_IsActive(System.IntPtr i_asset);
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool CommonAssetSelectorAdapter_IsMandatory(System.IntPtr i_asset);
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool CommonAssetSelectorAdapter_IsIndexed(System.IntPtr i_asset);
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool CommonAssetSelectorAdapter_IsOnDemand(System.IntPtr i_asset);
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool CommonAssetSelectorAdapter_All(System.IntPtr i_asset);

//@cmember
        /// <summary>
        /// Returns the address of the native unmanaged object holding this proxy.
        ///</summary>
        [global::Manhattan.DoNotSerialize]
        System.IntPtr INativeReference.Self
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Returns whatever the constructor or InitSelf last stored, with no check for Zero
                // or for disposal.
                return self;
            }
        }

//@cmember
//Generator.CSharp.ProxyClass.DisposingEvent
        protected event System.Action Disposing
        {
                [MethodImpl(MethodImplOptions.NoInlining)]
                add
                {
                    // Delegate combine: adding the same handler twice registers it twice.
                    disposingHandlers += value;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                remove
                {
                    disposingHandlers -= value;
                }
        }

        /// <summary>
        /// Selects the active assets. Usable as an AssetSelector.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsActive(global::Manhattan.Asset i_asset)
        {
            // The cast to INativeReference reaches the explicitly implemented Self of Asset. A
            // null asset throws NullReferenceException here, before any native call.
            return CommonAssetSelectorAdapter_IsActive(((INativeReference)i_asset).Self);
        }

        /// <summary>
        /// Selects the mandatory assets. Usable as an AssetSelector.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsMandatory(global::Manhattan.Asset i_asset)
        {
            return CommonAssetSelectorAdapter_IsMandatory(((INativeReference)i_asset).Self);
        }

        /// <summary>
        /// Selects the indexed assets. Usable as an AssetSelector.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsIndexed(global::Manhattan.Asset i_asset)
        {
            return CommonAssetSelectorAdapter_IsIndexed(((INativeReference)i_asset).Self);
        }

        /// <summary>
        /// Selects the on-demand assets. Usable as an AssetSelector.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsOnDemand(global::Manhattan.Asset i_asset)
        {
            return CommonAssetSelectorAdapter_IsOnDemand(((INativeReference)i_asset).Self);
        }

        /// <summary>
        /// Selects every asset. Usable as an AssetSelector.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool All(global::Manhattan.Asset i_asset)
        {
            // The native side decides the answer for each asset; the managed code adds no
            // filtering of its own.
            return CommonAssetSelectorAdapter_All(((INativeReference)i_asset).Self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal CommonAssetSelector(System.IntPtr _self)
        {
            // Both branches leave self equal to _self, so a Zero pointer yields a wrapper with no
            // native object.
            if (_self != System.IntPtr.Zero) {
                self = _self;
            } else {
                self = System.IntPtr.Zero;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitSelf(System.IntPtr _self)
        {
            // Replaces the pointer without releasing the previous native object.
            self = _self;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void System.IDisposable.Dispose()
        {
            Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose2(true);
            // Tells the runtime it need not run a finalizer for this object after an explicit
            // Dispose.
            System.GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            // Only the disposed flag changes here, so repeated Dispose calls have no further
            // effect.
            if (!disposed) {
                if (disposing) {
                }
                disposed = true;
            }
        }
    }
}
