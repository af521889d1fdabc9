/*
 * Wraps a native ColladaFactory object and the global native settings that go with it, reached
 * through "__Internal" entry points. Most members are static and forward their arguments straight
 * to native code, with each string turned into a native pointer for the length of one call. An
 * instance owns a single native object made by ColladaFactory_Construct and registered with
 * NativeReferenceCounter. Only CreateCustomRootSceneNode and INativeReference.Self use that
 * object. Dispose runs the Disposing handlers, destroys the native object and unregisters it, at
 * most once.
 */
namespace Ixtarex.Engine
{
    using Ixtarex.Templates;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public class ColladaFactory : IDisposable, INativeReference
    {
        /// <summary>
        /// Native handle from ColladaFactory_Construct; CloseHandle resets it to IntPtr.Zero, which
        /// is how CloseHandle knows it has already run.
        /// </summary>
        [TemplateIgnore(true)]
        private IntPtr self;
        /// <summary>
        /// Backing delegate of the protected Disposing event; CloseHandle invokes it once.
        /// </summary>
        private Action disposingHandlers;
        /// <summary>
        /// When false, Dispose does nothing, so the native object is not destroyed through this
        /// wrapper.
        /// </summary>
        private bool autoDestroy;
        /// <summary>
        /// CloseHandle sets this before the handlers run, so a handler that calls Dispose again
        /// returns at once.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The "__Internal" library name binds to symbols linked into the running program rather
        /// than to a separate library file; every entry point here uses the cdecl convention.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="ColladaFactory_Destruct"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ColladaFactory_Destruct(IntPtr self);
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="ColladaFactory_AddBatchedMesh"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ColladaFactory_AddBatchedMesh(IntPtr path);
        [MethodImpl(MethodImplOptions.NoInlining), DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="ColladaFactory_AddShaderDefine")]
        private static extern void ColladaFactory_AddShaderDefine(IntPtr define);
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="ColladaFactory_AddShaderDefine0"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ColladaFactory_AddShaderDefine0(IntPtr shader, IntPtr define);
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="ColladaFactory_Construct"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr ColladaFactory_Construct();
        /// <summary>
        /// Bools cross the boundary as one byte (U1), not as the default four-byte marshalled bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="ColladaFactory_FindShaderDefine")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool ColladaFactory_FindShaderDefine(IntPtr define);
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="ColladaFactory_GetCreateCustomRootSceneNode"), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool ColladaFactory_GetCreateCustomRootSceneNode(IntPtr self);
        [MethodImpl(MethodImplOptions.NoInlining), DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="ColladaFactory_GetCustomHardwareTransformFeedbackeffect")]
        private static extern IntPtr ColladaFactory_GetCustomHardwareTransformFeedbackeffect();
        [MethodImpl(MethodImplOptions.NoInlining), DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="ColladaFactory_GetNeedVertexColor1Stream")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool ColladaFactory_GetNeedVertexColor1Stream();
        [MethodImpl(MethodImplOptions.NoInlining), DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="ColladaFactory_GetShaderDefine")]
        private static extern IntPtr ColladaFactory_GetShaderDefine(int i);
        [MethodImpl(MethodImplOptions.NoInlining), DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="ColladaFactory_GetShaderDefinesCount")]
        private static extern int ColladaFactory_GetShaderDefinesCount();
        [MethodImpl(MethodImplOptions.NoInlining), DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="ColladaFactory_RemoveShaderDefine")]
        private static extern void ColladaFactory_RemoveShaderDefine(IntPtr define);
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="ColladaFactory_ClearBatchedColladaDb"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ColladaFactory_ClearBatchedColladaDb();
        [MethodImpl(MethodImplOptions.NoInlining), DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="ColladaFactory_SetCreateCustomRootSceneNode")]
        private static extern void ColladaFactory_SetCreateCustomRootSceneNode(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);
        [MethodImpl(MethodImplOptions.NoInlining), DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="ColladaFactory_SetCustomHardwareTransformFeedbackeffect")]
        private static extern void ColladaFactory_SetCustomHardwareTransformFeedbackeffect(IntPtr effectFilename);
        [MethodImpl(MethodImplOptions.NoInlining), DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="ColladaFactory_SetNeedVertexColor1Stream")]
        private static extern void ColladaFactory_SetNeedVertexColor1Stream([MarshalAs(UnmanagedType.U1)] bool value);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddBatchedMesh(string path)
        {
            IntPtr ptr;
            // Null and empty are both sent as a zero pointer, so native code cannot tell the two
            // apart.
            if ((path == null) || (path == ""))
            {
                ptr = new IntPtr(0);
            }
            else
            {
                // Native.strsave yields a native pointer for the string, which is handed back to
                // Native.release once the call returns.
                ptr = Native.strsave(path);
            }
            ColladaFactory_AddBatchedMesh(ptr);
            // Release happens only for a pointer that was actually made, so the zero pointer
            // standing for null or empty input never reaches Native.release.
            if ((ptr != null) && (ptr != new IntPtr(0)))
            {
                Native.release(ptr);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddShaderDefine(string define)
        {
            IntPtr ptr;
            if ((define == null) || (define == ""))
            {
                ptr = new IntPtr(0);
            }
            else
            {
                ptr = Native.strsave(define);
            }
            ColladaFactory_AddShaderDefine(ptr);
            if ((ptr != null) && (ptr != new IntPtr(0)))
            {
                Native.release(ptr);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddShaderDefine(string shader, string define)
        {
            IntPtr ptr;
            IntPtr ptr2;
            if ((shader == null) || (shader == ""))
            {
                ptr = new IntPtr(0);
            }
            else
            {
                ptr = Native.strsave(shader);
            }
            if ((define == null) || (define == ""))
            {
                ptr2 = new IntPtr(0);
            }
            else
            {
                ptr2 = Native.strsave(define);
            }
            ColladaFactory_AddShaderDefine0(ptr, ptr2);
            if ((ptr != null) && (ptr != new IntPtr(0)))
            {
                Native.release(ptr);
            }
            if ((ptr2 != null) && (ptr2 != new IntPtr(0)))
            {
                Native.release(ptr2);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColladaFactory()
        {
            // Creates the native object and takes ownership of it with autoDestroy true, so
            // Dispose will destroy it.
            this.InitSelf(ColladaFactory_Construct(), true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearBatchedColladaDb()
        {
            ColladaFactory_ClearBatchedColladaDb();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // The zero check makes a repeat call a no-op. The order is: mark disposed, run the
            // handlers while self still points to the live native object, destroy it, unregister,
            // then clear the pointer.
            if (this.self != IntPtr.Zero)
            {
                this.disposed = true;
                if (this.disposingHandlers != null)
                {
                    this.disposingHandlers();
                }
                ColladaFactory_Destruct(this.self);
                NativeReferenceCounter.UnregisterNativeReference(this);
                this.self = IntPtr.Zero;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Returns without doing anything when already disposed or when this factory does not
            // own its native object.
            if (!this.disposed && this.autoDestroy)
            {
                this.Dispose2(true);
                // Cleanup is done here, so the runtime is told not to run a finalizer for this
                // object.
                GC.SuppressFinalize(this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            // Overridable step between Dispose and CloseHandle; the disposing argument is not read
            // here.
            this.CloseHandle();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            this.self = _self;
            // Registers with the counter, passing the constant 3 as given, before autoDestroy is
            // stored.
            NativeReferenceCounter.RegisterNativeReference(this, 3);
            this.autoDestroy = autoDestroy;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveShaderDefine(string define)
        {
            IntPtr ptr;
            if ((define == null) || (define == ""))
            {
                ptr = new IntPtr(0);
            }
            else
            {
                ptr = Native.strsave(define);
            }
            // Same conversion rules and release pairing as AddShaderDefine(string).
            ColladaFactory_RemoveShaderDefine(ptr);
            if ((ptr != null) && (ptr != new IntPtr(0)))
            {
                Native.release(ptr);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCustomHardwareTransformFeedbackeffect(string effectFilename)
        {
            IntPtr ptr;
            if ((effectFilename == null) || (effectFilename == ""))
            {
                ptr = new IntPtr(0);
            }
            else
            {
                ptr = Native.strsave(effectFilename);
            }
            // A null or empty filename reaches native code as a zero pointer.
            ColladaFactory_SetCustomHardwareTransformFeedbackeffect(ptr);
            if ((ptr != null) && (ptr != new IntPtr(0)))
            {
                Native.release(ptr);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetNeedVertexColor1Stream([MarshalAs(UnmanagedType.U1)] bool value)
        {
            ColladaFactory_SetNeedVertexColor1Stream(value);
        }

        [TemplateIgnore(true)]
        nint INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Gives the raw handle to INativeReference users such as NativeReferenceCounter;
                // after CloseHandle it reads IntPtr.Zero.
                return this.self;
            }
        }

        public bool CreateCustomRootSceneNode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Sends this.self, so it needs a live instance; after disposal the pointer passed
                // is zero.
                ColladaFactory_SetCreateCustomRootSceneNode(this.self, value);
            }
        }

        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // Delegate.Combine appends, so handlers run in subscription order; Delegate.Remove
                // drops the last matching subscription.
                this.disposingHandlers = (Action) Delegate.Combine(this.disposingHandlers, value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                this.disposingHandlers = (Action) Delegate.Remove(this.disposingHandlers, value);
            }
        }
    }
}
