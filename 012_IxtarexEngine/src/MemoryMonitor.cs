/*
 * Wraps a pointer to a native memory-monitor object with the same release pattern as the other
 * wrappers. The public constructor leaves the pointer zero, so a derived class sets it and its
 * ownership through InitSelf. Dispose calls the virtual Dispose2, which calls CloseHandle to raise
 * Disposing, mark the wrapper disposed and destroy the native object when owned. The query entry
 * points are static and take no object pointer, so their answers do not depend on which wrapper
 * instance exists, if any. Two of them hand back raw native pointers; the rest return 32-bit
 * integers.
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
    public class MemoryMonitor : IDisposable, INativeReference
    {
        
        /// <summary>
        /// Zero until InitSelf runs. CloseHandle sets it back to zero, so a later call cannot hand
        /// the destroyed pointer to the destructor again.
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
        
        /// <summary>
        /// False means the native object belongs elsewhere, and CloseHandle must clear the pointer
        /// without destroying the object.
        /// </summary>
        private bool autoDestroy;
        
        /// <summary>
        /// Set by CloseHandle after the handlers have run; once true, every later CloseHandle call
        /// returns at once.
        /// </summary>
        private bool disposed;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(nint _self, bool autoDestroy=true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }
        
        [DllImport("__Internal", EntryPoint = "MemoryMonitor_Destruct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void MemoryMonitor_Destruct(nint self);
        
        /// <summary>
        /// Disposing handlers run first, while self is still valid. An exception from one leaves
        /// disposed false and the native object alive.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            if (disposed)
                return;
            disposingHandler?.Invoke();
            disposed = true;
            if (autoDestroy && self != IntPtr.Zero)
                MemoryMonitor_Destruct(self);
            self = IntPtr.Zero;
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
        }
        
        /// <summary>
        /// Returns a raw native pointer; nothing here copies, converts or frees what it points to.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "MemoryMonitor_GetMemoryTestResult", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr MemoryMonitor_GetMemoryTestResult();
        
        [DllImport("__Internal", EntryPoint = "MemoryMonitor_GetTotalMemoryAllocated", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern Int32 MemoryMonitor_GetTotalMemoryAllocated();
        
        /// <summary>
        /// Like GetMemoryTestResult, this returns a native pointer unconverted, unlike the Int32
        /// queries around it.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "MemoryMonitor_GetTextureVRAMByFile", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr MemoryMonitor_GetTextureVRAMByFile();
        
        [DllImport("__Internal", EntryPoint = "MemoryMonitor_GetBufferVRAM", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern Int32 MemoryMonitor_GetBufferVRAM();
        
        [DllImport("__Internal", EntryPoint = "MemoryMonitor_GetTextureVRAM", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern Int32 MemoryMonitor_GetTextureVRAM();
        
        [DllImport("__Internal", EntryPoint = "MemoryMonitor_GetRenderBufferVRAM", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern Int32 MemoryMonitor_GetRenderBufferVRAM();
        
        [DllImport("__Internal", EntryPoint = "MemoryMonitor_GetMSAAVRAM", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern Int32 MemoryMonitor_GetMSAAVRAM();
        
        /// <summary>
        /// SuppressFinalize runs only after Dispose2 returns, so if Dispose2 throws, the object is
        /// still left to finalization.
        /// </summary>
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
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public MemoryMonitor()
        {
        }
        
    }
}
