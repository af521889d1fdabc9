/*
 * Wraps a native world object. The constructor creates and owns it, and Dispose destroys it once.
 * SetObject, Scale and Render forward the stored pointer to native calls. Disposal follows the
 * same guarded path as NativeWorldDisplay: Dispose requires ownership and no prior disposal, and
 * CloseHandle acts only on a nonzero pointer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Wrapper for the native ixtarex::WorldObject class
    /// See also: <see cref="WorldObject"/>
    /// </summary>
    public class NativeWorldObject : IDisposable, INativeReference
    {
        /// <summary>
        /// Native pointer from NativeWorldObject_Construct; it is zero after CloseHandle.
        /// </summary>
        [TemplateIgnore(true)]
        private IntPtr self; // instance

        private Action disposingHandlers;
        /// <summary>
        /// Ownership flag; when false, Dispose returns without destroying the native object.
        /// </summary>
        private bool autoDestroy;
        /// <summary>
        /// Set by CloseHandle, so repeat Dispose calls return early.
        /// </summary>
        private bool disposed;
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeWorldObject_Destruct(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern IntPtr NativeWorldObject_Construct();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeWorldObject_SetObject(IntPtr self, IntPtr gameObject);
        /// <summary>
        /// Scale crosses as a single float and is wrapped only by a setter.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeWorldObject_SetScale(IntPtr self, float value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern float NativeWorldObject_GetScale(IntPtr self);

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { [MethodImplAttribute(MethodImplOptions.NoInlining)] get { return self; } }

        /// <summary>
        /// Handlers added here are not stored, so nothing is raised on disposal.
        /// </summary>
        protected event Action Disposing { [MethodImplAttribute(MethodImplOptions.NoInlining)] add { } [MethodImplAttribute(MethodImplOptions.NoInlining)] remove { } }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // Skips destruction for a zero pointer, making repeat calls harmless.
            if (self != IntPtr.Zero)
            {
                disposed = true;
                NativeWorldObject_Destruct(self);
                // Later calls such as SetObject then pass zero rather than a freed pointer.
                self = IntPtr.Zero;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Disposal runs only once, and only for an owned native object.
            if (!disposed && autoDestroy)
            {
                Dispose2(true);
                GC.SuppressFinalize(this);
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            CloseHandle();
        }

        /// <summary>
        /// Hook left empty; the constructor creates the native object directly.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
        }

        #region auto-generated wrapper

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetObject(IntPtr gameObject)
        {
            // The game object pointer is handed through unchanged; this wrapper never destroys it.
            NativeWorldObject_SetObject(self, gameObject);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeWorldObject_Render(IntPtr self, IntPtr renderHandler, ref RenderNativeData data);

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Render(IntPtr renderHandler, RenderNativeData data)
        {
            NativeWorldObject_Render(self, renderHandler, ref data);
        }

        /// <value>
        /// A float.
        /// </value>
        public float Scale { [MethodImplAttribute(MethodImplOptions.NoInlining)] set { NativeWorldObject_SetScale(self, value); } }

        #endregion

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public NativeWorldObject()
        {
            // Creates the native object at construction and takes ownership of it.
            InitSelf(NativeWorldObject_Construct());
        }
    }
}
