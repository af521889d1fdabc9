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
    /// <summary>
    /// File helpers. Open, close and exists take no instance pointer, so they act on the native
    /// file system directly rather than through this object.
    /// </summary>
    public class NativeFileSystem : IDisposable, INativeReference
    {
        
        [TemplateIgnoreAttribute(true)]
        
        private nint self;
        
        [TemplateIgnoreAttribute(true)]
        nint INativeReference.Self
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get;
        }
        
        protected event Action Disposing
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            add{ }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            remove{ }
        }
        
        private Action dgr;
        
        private bool autoDestroy;
        
        private bool disposed;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(nint _self, bool autoDestroy=true)
        {
        }
        
        [DllImport("__Internal", EntryPoint = "NativeFileSystem_Destruct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeFileSystem_Destruct(nint self);
        
        /// <summary>
        /// The file handle comes back as a raw address, and only a handle obtained here belongs in
        /// CloseFile. The filename also goes by address, so it must be in native memory for the
        /// duration of the call.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "NativeFileSystem_OpenFile", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr NativeFileSystem_OpenFile(IntPtr filename, int openMode);
        
        [DllImport("__Internal", EntryPoint = "NativeFileSystem_CloseFile", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeFileSystem_CloseFile(IntPtr file);
        
        /// <summary>
        /// The answer is a one-byte bool, hence U1. The filename follows the same native-memory
        /// rule as in OpenFile.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "NativeFileSystem_Exists", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        [return : MarshalAs(UnmanagedType.U1)]
        static extern Boolean NativeFileSystem_Exists(IntPtr filename);
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
        }
        
        /// <summary>
        /// Static, so a handle can be closed without any NativeFileSystem instance.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void CloseFile(IntPtr file)
        {
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public NativeFileSystem()
        {
        }
        
    }
}
