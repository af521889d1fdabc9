/*
 * Wraps a native context describing an update error, offering the error Result and the current
 * version number. The class owns its native object and releases it through Dispose. Dispose first
 * runs the Disposing handlers, then calls the native destructor and zeroes the pointer. Getters
 * read live values from native code through the stored pointer, and each Result read produces a
 * new managed wrapper around the native result pointer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Manhattan
{
    public  class UpdateErrorContext
        : System.IDisposable, INativeReference
    {
        /// <summary>
        /// Native context owned by this wrapper; it is reset to Zero once destroyed.
        /// </summary>
        [global::Manhattan.DoNotSerialize]
        private System.IntPtr self = System.IntPtr.Zero;
        /// <summary>
        /// Multicast delegate invoked by Dispose2 just before the native context is destroyed.
        /// </summary>
        private System.Action disposingHandlers;
        private bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern void UpdateErrorContextAdapter_Destruct(System.IntPtr self);
        /// <summary>
        /// Returns the native result pointer that the Result property wraps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern System.IntPtr UpdateErrorContextAdapter_GetResult(System.IntPtr self);
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern uint UpdateErrorContextAdapter_GetCurrentVersion(System.IntPtr self);
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern System.IntPtr UpdateErrorContextAdapter_Retry(System.IntPtr self);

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

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal UpdateErrorContext(System.IntPtr _self)
        {
            // Either branch stores _self, so passing Zero gives a wrapper that CloseHandle will
            // leave alone.
            if (_self != System.IntPtr.Zero) {
                self = _self;
            } else {
                self = System.IntPtr.Zero;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitSelf(System.IntPtr _self)
        {
            // Replaces the pointer without destroying the native context it pointed to before.
            self = _self;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // Destroys the native context only while a pointer is held, and then zeroes it, so
            // repeated calls do nothing.
            if (self != System.IntPtr.Zero) {
                UpdateErrorContextAdapter_Destruct(self);
                self = System.IntPtr.Zero;
            }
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
            // Called after Dispose2(true), so a finalizer, if any, has nothing left to release.
            System.GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            if (!disposed) {
                if (disposing) {
                    // The order matters: handlers may still use self, which is still valid until
                    // CloseHandle runs.
                    disposingHandlers?.Invoke();
                    CloseHandle();
                }
                disposed = true;
            }
        }

        /// <summary>
        /// A fresh Result object wraps the native pointer on every read.
        /// </summary>
        public global::Manhattan.Result Result
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Result is a wrapper class, not a struct to copy: it wraps the native pointer.
                return new global::Manhattan.Result(UpdateErrorContextAdapter_GetResult(self));
            }
        }

        public uint CurrentVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Not cached; every access crosses into native code.
                return UpdateErrorContextAdapter_GetCurrentVersion(self);
            }
        }
    }
}
