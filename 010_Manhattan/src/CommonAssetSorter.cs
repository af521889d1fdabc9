/*
 * Exposes a native ordering test for assets: TOCAssetSorter reports whether one asset comes before
 * another, passing both native pointers through INativeReference. The instance side only holds a
 * native pointer, a Disposing event and a once-only Dispose. The comparison is static and needs no
 * instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Manhattan
{
    public  class CommonAssetSorter
        : System.IDisposable, INativeReference
    {
        [global::Manhattan.DoNotSerialize]
        private System.IntPtr self = System.IntPtr.Zero;
        private System.Action disposingHandlers;
        private bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern void CommonAssetSorterAdapter_Destruct(System.IntPtr self);
        /// <summary>
        /// U1 reads the native result as one byte, where nonzero means the first asset sorts before
        /// the second.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool CommonAssetSorterAdapter_TOCAssetSorter(System.IntPtr i_first, System.IntPtr i_second);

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
                    disposingHandlers += value;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                remove
                {
                    disposingHandlers -= value;
                }
        }

        /// <summary>
        /// True when the first asset goes before the second in table-of-contents order. Usable as
        /// an AssetSorter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TOCAssetSorter(global::Manhattan.Asset i_first, global::Manhattan.Asset i_second)
        {
            // Both assets are turned into native pointers left to right, and a null for either
            // throws NullReferenceException before the native call. This is a before-test rather
            // than a three-way compare, so a caller needing equality must test both orders.
            return CommonAssetSorterAdapter_TOCAssetSorter(((INativeReference)i_first).Self, ((INativeReference)i_second).Self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal CommonAssetSorter(System.IntPtr _self)
        {
            // Both branches store _self, so a Zero pointer stays Zero.
            if (_self != System.IntPtr.Zero) {
                self = _self;
            } else {
                self = System.IntPtr.Zero;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitSelf(System.IntPtr _self)
        {
            // Swaps the pointer in place; nothing is released.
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
            // Dispose2 runs with true, and then finalization is suppressed.
            Dispose2(true);
            System.GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            // Second and later calls see disposed already set and return.
            if (!disposed) {
                if (disposing) {
                }
                disposed = true;
            }
        }
    }
}
