/*
 * Wraps a handle to a native file object and manages its release. A subclass hands in the handle
 * through InitSelf. Dispose goes through the virtual Dispose2 to CloseHandle, which runs the
 * Disposing handlers, marks the object disposed, destroys the native object only when it is owned,
 * and zeroes the handle. The public constructor creates nothing natively, so the handle stays zero
 * until InitSelf is called.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    public class NativeFile : IDisposable, INativeReference
    {
      
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeFile_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeFile_Read(IntPtr file, IntPtr outBuffer, uint readSize);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeFile_Write(IntPtr file, IntPtr inBuffer, uint writeSize);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeFile_Seek(IntPtr file, int offset, int seekMode);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeFile_Tell(IntPtr file);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeFile_GetSize(IntPtr file);

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get => self; }

        [TemplateIgnore(true)]
        private IntPtr self;

        private Action disposingHandlers;

        /// <summary>
        /// CloseHandle invokes these handlers before the native object is destroyed, so they can
        /// still use the handle.
        /// </summary>
        protected event Action Disposing { [MethodImpl(MethodImplOptions.NoInlining)] add { disposingHandlers += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { disposingHandlers -= value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        private bool autoDestroy;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // The flag makes a second Dispose do nothing, so the handlers and the native destroy
            // never run twice.
            if (disposed)
                return;
            disposingHandlers?.Invoke();
            disposed = true;
            if (autoDestroy && self != IntPtr.Zero)
                NativeFile_Destruct(self);
            self = IntPtr.Zero;
        }

        private bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // An override of Dispose2 that does not call the base version skips CloseHandle and
            // leaves the native object alive.
            Dispose2(true);
            GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            CloseHandle();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NativeFile()
        {
        }
    }
}
