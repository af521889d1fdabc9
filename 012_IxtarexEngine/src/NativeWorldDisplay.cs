/*
 * Wraps a native world display object. The constructor creates and owns it, and Dispose destroys
 * it. SetRoot, Advance, Render and the property setters pass the stored pointer with each native
 * call. Settings flow one way, into the native object through write-only properties; no value is
 * read back here. The handle closes at most once, guarded both by the disposed flag and by a zero
 * check on the pointer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Wrapper for the native ixtarex::WorldDisplay class
    /// See also: <see cref="WorldDisplay"/>
    /// </summary>
    public class NativeWorldDisplay : IDisposable, INativeReference
    {
        /// <summary>
        /// Native pointer returned by NativeWorldDisplay_Construct; it is zero after CloseHandle.
        /// </summary>
        [TemplateIgnore(true)]
        private IntPtr self; // instance

        private Action disposingHandlers;
        /// <summary>
        /// Dispose acts only when this is true. If it is false, Dispose leaves both the native
        /// object and the disposed flag untouched.
        /// </summary>
        private bool autoDestroy;
        /// <summary>
        /// Set by CloseHandle; Dispose checks it so a second call returns before reaching Dispose2.
        /// </summary>
        private bool disposed;
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeWorldDisplay_Destruct(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern IntPtr NativeWorldDisplay_Construct();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeWorldDisplay_SetRoot(IntPtr self, IntPtr gameObject);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeWorldDisplay_Advance(IntPtr self, uint dt);
        /// <summary>
        /// The bool crosses as a single byte (U1), not as a four-byte int.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeWorldDisplay_SetOrtho(IntPtr self, [MarshalAs (UnmanagedType.U1)]bool value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)][return: MarshalAs (UnmanagedType.U1)]
        private static extern bool NativeWorldDisplay_GetOrtho(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeWorldDisplay_SetNearPlane(IntPtr self, float value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern float NativeWorldDisplay_GetNearPlane(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeWorldDisplay_SetFarPlane(IntPtr self, float value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern float NativeWorldDisplay_GetFarPlane(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeWorldDisplay_SetCameraPosY(IntPtr self, float value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern float NativeWorldDisplay_GetCameraPosY(IntPtr self);
        /// <summary>
        /// ClearOptions crosses as its underlying int value; for example, Color | Depth is sent as
        /// 3.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeWorldDisplay_SetClearOption(IntPtr self, ClearOptions value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern ClearOptions NativeWorldDisplay_GetClearOption(IntPtr self);
        /// <summary>
        /// Takes raw pointers: a world position and a screen size to read, and a screen position to
        /// fill. Its bool result is marshaled as one byte.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)][return: MarshalAs (UnmanagedType.U1)]
        private static extern bool NativeWorldDisplay_TryGetWorldToScreen(IntPtr self, IntPtr worldPosition, IntPtr screenSize, IntPtr screenPosition);

        /// <summary>
        /// Raw pointer for use in other native calls; IntPtr.Zero once disposed.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { [MethodImplAttribute(MethodImplOptions.NoInlining)] get { return self; } }

        /// <summary>
        /// Both accessors ignore the handler, so nothing subscribed here is kept or raised.
        /// </summary>
        protected event Action Disposing { [MethodImplAttribute(MethodImplOptions.NoInlining)] add { } [MethodImplAttribute(MethodImplOptions.NoInlining)] remove { } }

        /// <summary>
        /// Records the pointer and ownership. The constructor calls this with the freshly
        /// constructed pointer and the default ownership of true.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // A zero pointer makes this a no-op, so a zero result from construction or a repeat
            // call never reaches NativeWorldDisplay_Destruct.
            if (self != IntPtr.Zero)
            {
                // Set together with clearing the pointer, so both guards agree afterwards.
                disposed = true;
                NativeWorldDisplay_Destruct(self);
                // Cleared so that setters or Advance called later pass zero instead of a freed
                // pointer.
                self = IntPtr.Zero;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            // Takes the same path as the public Dispose.
            Dispose();
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Both conditions must hold. An already disposed object, or one that does not own its
            // native object, returns without calling Dispose2 or SuppressFinalize.
            if (!disposed && autoDestroy)
            {
                Dispose2(true);
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Virtual, so a subclass can release its own resources. The base ignores the disposing
        /// flag and closes the handle.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            CloseHandle();
        }

        /// <summary>
        /// Empty here; the constructor creates the native object directly instead of through this
        /// hook.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
        }

        #region auto-generated wrapper

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetRoot(IntPtr gameObject)
        {
            // gameObject is an opaque native pointer passed through unchanged; this wrapper never
            // destroys it.
            NativeWorldDisplay_SetRoot(self, gameObject);
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Advance(uint dt)
        {
            // dt is unsigned, so a negative step cannot be passed. A negative int would need an
            // explicit cast and, unchecked, wraps: -1 becomes 4294967295.
            NativeWorldDisplay_Advance(self, dt);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static extern void NativeWorldDisplay_Render(IntPtr self, IntPtr renderHandler, ref RenderNativeData data);

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Render(IntPtr renderHandler, RenderNativeData data)
        {
            NativeWorldDisplay_Render(self, renderHandler, ref data);
        }

        /// <value>
        /// A boolean.
        /// </value>
        public bool Ortho { [MethodImplAttribute(MethodImplOptions.NoInlining)] set { NativeWorldDisplay_SetOrtho(self, value); } }
        /// <value>
        /// A float.
        /// </value>
        public float NearPlane { [MethodImplAttribute(MethodImplOptions.NoInlining)] set { NativeWorldDisplay_SetNearPlane(self, value); } }
        /// <value>
        /// A float.
        /// </value>
        public float FarPlane { [MethodImplAttribute(MethodImplOptions.NoInlining)] set { NativeWorldDisplay_SetFarPlane(self, value); } }
        /// <value>
        /// A float.
        /// </value>
        public float CameraPosY { [MethodImplAttribute(MethodImplOptions.NoInlining)] set { NativeWorldDisplay_SetCameraPosY(self, value); } }
        /// <value>
        /// A ClearOptions representing the flags of the color, depth and/or stencil buffer to clear.
        /// </value>
        public ClearOptions ClearOption { [MethodImplAttribute(MethodImplOptions.NoInlining)] set { NativeWorldDisplay_SetClearOption(self, value); } }

        #endregion

        /// <summary>
        /// Values are distinct bits, so they combine: Color | Depth is 3 and names both buffers,
        /// while None (0) names none. The enum has no Flags attribute, so ToString on a combination
        /// such as 3 prints the number.
        /// </summary>
        public enum ClearOptions
        {
            None = 0,
            Color = 1,
            Depth = 2,
            Stencil = 4,
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public NativeWorldDisplay()
        {
            // Creates the native object at once and owns it, so Dispose will destroy it.
            InitSelf(NativeWorldDisplay_Construct());
        }
    }
}
