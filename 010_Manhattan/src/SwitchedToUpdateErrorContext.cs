/*
 * Wraps a native context describing a failed switch to an update, exposing the error Result and
 * the current version number. It owns its native object. Dispose raises Disposing, then destroys
 * the native context and clears the pointer. Each Result read builds a new managed Result around
 * the pointer the native side returns, so two reads give two distinct wrapper objects.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Manhattan
{
    public  class SwitchedToUpdateErrorContext
        : System.IDisposable, INativeReference
    {
        /// <summary>
        /// Owned native pointer. It is Zero after CloseHandle, or when the wrapper was built from
        /// Zero.
        /// </summary>
        [global::Manhattan.DoNotSerialize]
        private System.IntPtr self = System.IntPtr.Zero;
        private System.Action disposingHandlers;
        /// <summary>
        /// Makes Dispose2 run its body only once.
        /// </summary>
        private bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern void SwitchedToUpdateErrorContextAdapter_Destruct(System.IntPtr self);
        /// <summary>
        /// Returns a native pointer that the Result getter wraps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern System.IntPtr SwitchedToUpdateErrorContextAdapter_GetResult(System.IntPtr self);
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern uint SwitchedToUpdateErrorContextAdapter_GetCurrentVersion(System.IntPtr self);
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern System.IntPtr SwitchedToUpdateErrorContextAdapter_Retry(System.IntPtr self);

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
        internal SwitchedToUpdateErrorContext(System.IntPtr _self)
        {
            // Both branches assign _self, so the wrapper mirrors whatever pointer it was given.
            if (_self != System.IntPtr.Zero) {
                self = _self;
            } else {
                self = System.IntPtr.Zero;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitSelf(System.IntPtr _self)
        {
            // Rebinds this wrapper without destroying the previous native context.
            self = _self;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // The Zero check keeps the native destructor from being called twice or on Zero.
            if (self != System.IntPtr.Zero) {
                SwitchedToUpdateErrorContextAdapter_Destruct(self);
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
            // Finalization is suppressed only after Dispose2 has closed the native handle.
            System.GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            if (!disposed) {
                if (disposing) {
                    // Handlers run before CloseHandle, so they see a live native context.
                    disposingHandlers?.Invoke();
                    CloseHandle();
                }
                disposed = true;
            }
        }

        /// <summary>
        /// Each read allocates a new Result, so callers comparing by reference see different
        /// objects.
        /// </summary>
        public global::Manhattan.Result Result
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Result is a wrapper class, not a struct to copy: it wraps the native pointer.
                return new global::Manhattan.Result(SwitchedToUpdateErrorContextAdapter_GetResult(self));
            }
        }

        public uint CurrentVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Fetched from native code on every read.
                return SwitchedToUpdateErrorContextAdapter_GetCurrentVersion(self);
            }
        }
    }
}
