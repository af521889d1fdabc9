/*
 * Wraps a native context describing a switch to an update, exposing the new and previous version
 * numbers and a CleanUp action. All reads go straight to native code through the stored self
 * pointer. Unlike the selector and sorter wrappers, this one owns its native object. Dispose first
 * raises Disposing, then destroys the native context and zeros the pointer, so the handle is
 * released once.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Manhattan
{
    public  class SwitchedToUpdateContext
        : System.IDisposable, INativeReference
    {
        /// <summary>
        /// Owned native context; CloseHandle destroys it and resets this field to Zero.
        /// </summary>
        [global::Manhattan.DoNotSerialize]
        private System.IntPtr self = System.IntPtr.Zero;
        /// <summary>
        /// Run by Dispose2 before the native object is destroyed.
        /// </summary>
        private System.Action disposingHandlers;
        private bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern void SwitchedToUpdateContextAdapter_Destruct(System.IntPtr self);
        /// <summary>
        /// Version numbers come back as 32-bit unsigned values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern uint SwitchedToUpdateContextAdapter_GetVersion(System.IntPtr self);
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern uint SwitchedToUpdateContextAdapter_GetPreviousVersion(System.IntPtr self);
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern void SwitchedToUpdateContextAdapter_CleanUp(System.IntPtr self);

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
        internal SwitchedToUpdateContext(System.IntPtr _self)
        {
            // Both branches store _self; Zero marks a wrapper with nothing to destroy.
            if (_self != System.IntPtr.Zero) {
                self = _self;
            } else {
                self = System.IntPtr.Zero;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitSelf(System.IntPtr _self)
        {
            // Overwrites the pointer without destroying the old native object, so the caller must
            // manage that one.
            self = _self;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // The Zero check and reset make a second call a no-op, so the native destructor is
            // never called twice.
            if (self != System.IntPtr.Zero) {
                SwitchedToUpdateContextAdapter_Destruct(self);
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
            System.GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            if (!disposed) {
                if (disposing) {
                    // Handlers run first, while self still points at a live native object, so they
                    // can still read Version or PreviousVersion.
                    disposingHandlers?.Invoke();
                    // With disposing false, only the flag is set and the native object is not
                    // destroyed here.
                    CloseHandle();
                }
                disposed = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CleanUp()
        {
            // Calls native CleanUp on the current pointer. This is separate from Dispose and does
            // not release the wrapper.
            SwitchedToUpdateContextAdapter_CleanUp(self);
        }

        public uint Version
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Read live from native code on each access, not cached.
                return SwitchedToUpdateContextAdapter_GetVersion(self);
            }
        }

        public uint PreviousVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SwitchedToUpdateContextAdapter_GetPreviousVersion(self);
            }
        }
    }
}
