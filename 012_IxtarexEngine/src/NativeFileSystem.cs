/*
 * Wraps a pointer to a native file-system object with the shared release pattern. The public
 * constructor leaves the pointer zero, and InitSelf sets it along with whether it is owned.
 * Dispose calls Dispose2, which calls CloseHandle to raise Disposing once and destroy the native
 * object only when owned. File access goes through static entry points that need no instance:
 * opening a file and checking that one exists take an already converted native filename pointer,
 * and CloseFile is the only one exposed as a public method.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Sequences;
using Ixtarex.Collections;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Logs;
namespace Ixtarex.Engine
{
    public class NativeFileSystem : IDisposable, INativeReference
    {
        
        /// <summary>
        /// Zero before InitSelf and after CloseHandle. With autoDestroy false, the pointer is
        /// cleared here but the native object is not destroyed.
        /// </summary>
        [TemplateIgnoreAttribute(true)]
        
        private nint self;
        
        [TemplateIgnoreAttribute(true)]
        nint INativeReference.Self
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return self; }
        }
        
        protected event Action Disposing
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            add{ disposingHandler += value; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            remove{ disposingHandler -= value; }
        }
        
        private Action disposingHandler;
        
        private bool autoDestroy;
        
        private bool disposed;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(nint _self, bool autoDestroy=true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }
        
        [DllImport("__Internal", EntryPoint = "NativeFileSystem_Destruct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeFileSystem_Destruct(nint self);
        
        /// <summary>
        /// Takes the filename as a native pointer and the mode as a plain int, and returns a raw
        /// native file pointer; no string conversion happens here.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "NativeFileSystem_OpenFile", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr NativeFileSystem_OpenFile(IntPtr filename, int openMode);
        
        [DllImport("__Internal", EntryPoint = "NativeFileSystem_CloseFile", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeFileSystem_CloseFile(IntPtr file);
        
        [DllImport("__Internal", EntryPoint = "NativeFileSystem_Exists", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        [return : MarshalAs(UnmanagedType.U1)]
        static extern Boolean NativeFileSystem_Exists(IntPtr filename);
        
        /// <summary>
        /// Handlers see the object before disposed is set and before the destructor runs. A
        /// throwing handler leaves the wrapper undisposed, so a later Dispose repeats the whole
        /// sequence.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            if (disposed)
                return;
            disposingHandler?.Invoke();
            disposed = true;
            if (autoDestroy && self != IntPtr.Zero)
                NativeFileSystem_Destruct(self);
            self = IntPtr.Zero;
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose2(true);
            GC.SuppressFinalize(this);
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            CloseHandle();
        }
        
        /// <summary>
        /// Static and never reads self, so disposing any wrapper has no effect on it. The file
        /// pointer is passed to the native side as given.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void CloseFile(IntPtr file)
        {
            NativeFileSystem_CloseFile(file);
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public NativeFileSystem()
        {
        }
        
    }
}
