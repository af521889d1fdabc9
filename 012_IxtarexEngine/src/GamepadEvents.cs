/*
 * Wraps a pointer to a native gamepad-events object and releases it at most once. The public
 * constructor leaves the pointer zero, so a derived class must supply it through InitSelf, which
 * also records whether this wrapper owns the native object. Dispose, reached directly or through
 * IDisposable, calls the virtual Dispose2, which calls CloseHandle. CloseHandle raises Disposing,
 * marks the wrapper disposed and runs the native destructor only when the object is owned. The
 * button and stick entry points are static and take no object pointer.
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
    public class GamepadEvents : IDisposable, INativeReference
    {
        
        /// <summary>
        /// Zero until InitSelf sets it, and zero again after CloseHandle, whether or not the native
        /// object was destroyed.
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
        
        /// <summary>
        /// With autoDestroy false the pointer is only borrowed: CloseHandle still clears it but
        /// skips the native destructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(nint _self, bool autoDestroy=true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }
        
        [DllImport("__Internal", EntryPoint = "GamepadEvents_Destruct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void GamepadEvents_Destruct(nint self);
        
        /// <summary>
        /// Handlers run before disposed is set and while self still holds the pointer, so they can
        /// still reach the native object; if one throws, disposed stays false and a later Dispose
        /// runs the whole sequence again.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            if (disposed)
                return;
            disposingHandler?.Invoke();
            disposed = true;
            if (autoDestroy && self != IntPtr.Zero)
                GamepadEvents_Destruct(self);
            self = IntPtr.Zero;
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
        }
        
        /// <summary>
        /// The native bool crosses the boundary as a single byte, as set by the U1 marshaling on
        /// the return value.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "GamepadEvents_GamepadIsButtonDown", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        [return : MarshalAs(UnmanagedType.U1)]
        static extern Boolean GamepadEvents_GamepadIsButtonDown(Int32 button);
        
        /// <summary>
        /// Returns void, so any values can come back only through the memory at ret, which the
        /// caller provides.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "GamepadEvents_GetLeftStickValues", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void GamepadEvents_GetLeftStickValues(IntPtr ret);
        
        [DllImport("__Internal", EntryPoint = "GamepadEvents_GetRightStickValues", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void GamepadEvents_GetRightStickValues(IntPtr ret);
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose2(true);
            GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// An override that does not call this base version leaves CloseHandle unrun and the native
        /// object alive.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            CloseHandle();
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public GamepadEvents()
        {
        }
        
    }
}
