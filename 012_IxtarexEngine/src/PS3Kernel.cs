/*
 * Wraps one native kernel object and gives access to its named parameters, calling C entry points
 * resolved from the running executable. Construction adds a native reference, then stores the
 * pointer in both handle and self and creates a ResourceHandle bound to the native destructor.
 * GetParameter resolves a name to a native id once and caches a KernelParameter, or a shared
 * do-nothing parameter when the name is unknown. Each KernelParameter setter remembers the value
 * it was given, and most of them forward it to the native kernel through the static helpers.
 * Dispose runs the Dispose2 hook once, closes the handle, raises Disposing and suppresses
 * finalization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine {
    /// <summary>
    /// Implements INativeReference so other code can read the raw native pointer through Self,
    /// which stays set after the handle has been closed.
    /// </summary>
    public class PS3Kernel : IDisposable, INativeReference
    {
        #region Constructors

        /// <summary>
        /// Wraps the same native kernel as the source, with a reference of its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public PS3Kernel(PS3Kernel kernel) : this(kernel.Handle, true) { }
        /// <summary>
        /// Raises the native reference count for this wrapper before storing the pointer, then
        /// initialises through InitSelf with its default autoDestroy of true; the copying
        /// constructor reaches here with autoRelease set to true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal PS3Kernel(IntPtr glitchMaterial, bool autoRelease)
        {
            // AddRef runs before InitSelf, so the native object already counts this wrapper by the
            // time the ResourceHandle that can destroy it is created.
            AddRef(glitchMaterial);
            this.autoRelease = autoRelease;
            InitSelf(glitchMaterial);
        }

        #endregion

        #region Members

        /// <summary>
        /// Holds null until InitSelf runs; CloseHandle asks it whether the wrapper owns the native
        /// memory before deciding to destroy the kernel.
        /// </summary>
        private ResourceHandle resourceHandle = null;
        /// <summary>
        /// Sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { [MethodImpl(MethodImplOptions.NoInlining)] set { SetName_private(Handle, value); } }

        /// <summary>
        /// The names of the kernel's parameters, as the native kernel lists them.
        /// </summary>
        public IEnumerable<string> ParameterNames
        {
            // The getter is an iterator, so no native call happens until the sequence is
            // enumerated, and Handle is read at that point rather than when the property is
            // fetched.
            get
            {
                // The count is queried again on every pass, so a kernel with 3 parameters makes 4
                // count calls and 3 name calls; each name is copied into a managed string, and a
                // zero pointer becomes null.
                for (int id = 0; id < PS3Kernel_GetParameterCount_private(Handle); id++)
                    yield return Marshal.PtrToStringAnsi(PS3Kernel_GetParameterName_private(Handle, id));
            }
        }


        /// <summary>
        /// Starts as the same pointer as self; CloseHandle sets it back to IntPtr.Zero, and that
        /// zero is what later reads of Handle return.
        /// </summary>
        private IntPtr handle = IntPtr.Zero;
        /// <summary>
        /// KernelParameter copies this value when it is created, so parameters made before disposal
        /// keep the pointer they were given.
        /// </summary>
        public IntPtr Handle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return handle; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { handle = value; }
        }

        /// <summary>
        /// Stored from the constructor argument; the copying constructor always passes true.
        /// </summary>
        private bool autoRelease;

        /// <summary>
        /// Created on the first GetParameter call and keyed by parameter name; it keeps both real
        /// parameters and the shared null parameter, so each name is resolved natively only once
        /// per kernel.
        /// </summary>
        private Dictionary<string, IKernelParameter> parameters;

        /// <summary>
        /// Set only in InitSelf and never cleared, unlike handle.
        /// </summary>
        [TemplateIgnore(true)]
        private nint self;

        /// <summary>
        /// Explicit interface implementation, so Self is reachable only through an INativeReference
        /// reference.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get { return self; } }

        /// <summary>
        /// Backing multicast delegate for the Disposing event; adding or removing a handler
        /// combines or removes it here.
        /// </summary>
        private Action disposingHandlers;
        /// <summary>
        /// Raised by Dispose after OnDispose has finished, so handlers run when Handle is already
        /// zero; they run on every Dispose call, because the disposed flag guards only OnDispose.
        /// </summary>
        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)] add { disposingHandlers += value; }
            [MethodImpl(MethodImplOptions.NoInlining)] remove { disposingHandlers -= value; }
        }

        /// <summary>
        /// Recorded by InitSelf, which defaults it to true.
        /// </summary>
        private bool autoDestroy = false;

        /// <summary>
        /// Set by OnDispose after Dispose2 returns, so the hook and CloseHandle run at most once
        /// per instance.
        /// </summary>
        private bool disposed;
        #endregion

        /// <summary>
        /// The same native destructor is handed to ResourceHandle.Create and is also called
        /// directly by CloseHandle.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_Destruct")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void PS3Kernel_Destruct(IntPtr self);

        #region Methods

        /// <summary>
        /// Stores the native pointer in both self and handle, then creates the ResourceHandle;
        /// derived classes can call it to attach a different pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            handle = _self;
            this.autoDestroy = autoDestroy;
            // The method group is converted to a delegate, so the ResourceHandle can call the
            // native destructor with a kernel pointer later.
            resourceHandle = ResourceHandle.Create(this, PS3Kernel_Destruct);
        }

        /// <summary>
        /// When the resource handle does not own the memory, the pointer is only forgotten;
        /// otherwise a non-zero pointer is destroyed and then zeroed, so a second call finds zero
        /// and skips the destructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            if (!resourceHandle.IsMemOwn())
            {
                handle = IntPtr.Zero;
                return;
            }
            else
            {
                if (handle != IntPtr.Zero)
                {
                    PS3Kernel_Destruct(handle);
                    handle = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Explicit IDisposable implementation that forwards to the public Dispose, so both entry
        /// points share one path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// Order matters: OnDispose releases derived resources and closes the handle, then handlers
        /// are told, then finalization is suppressed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            OnDispose(true);
            disposingHandlers?.Invoke();
            GC.SuppressFinalize(this);
        }

        #region Helper methods

        /// <summary>
        /// Dispose2 runs before disposed is set, so if it throws the flag stays false and a later
        /// Dispose call tries the whole sequence again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDispose(bool disposing)
        {
            if (!disposed)
            {
                Dispose2(disposing);
                disposed = true;
                CloseHandle();
            }
        }

        /// <summary>
        /// Override point for derived classes; it runs while the native handle is still valid,
        /// because CloseHandle comes after it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing) { }

        #endregion

        #region Native methods

        /// <summary>
        /// A null name is sent as a zero pointer; otherwise an ANSI copy is made on the unmanaged
        /// heap and freed in the finally block, so the native side may use the buffer only during
        /// the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetName_private(IntPtr material, string name)
        {
            IntPtr namePtr = name == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(name);
            try
            {
                PS3Kernel_SetName_private(material, namePtr);
            }
            finally
            {
                if (namePtr != IntPtr.Zero) Marshal.FreeHGlobal(namePtr);
            }
        }

        /// <summary>
        /// Int and float values are passed by value, so no pinning or buffer is needed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueInt_private(IntPtr kernel, int id, int value)
        {
            PS3Kernel_SetValueInt_private(kernel, id, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueFloat_private(IntPtr kernel, int id, float value)
        {
            PS3Kernel_SetValueFloat_private(kernel, id, value);
        }

        /// <summary>
        /// The struct parameter is a local copy on the stack, so its address is stable for the
        /// call; the native side receives a pointer that is valid only until the call returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueVector2_private(IntPtr kernel, int id, Vector2 value)
        {
            unsafe
            {
                PS3Kernel_SetValueVector2_private(kernel, id, (IntPtr)(&value));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueVector3_private(IntPtr kernel, int id, Vector3 value)
        {
            unsafe
            {
                PS3Kernel_SetValueVector3_private(kernel, id, (IntPtr)(&value));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueVector4_private(IntPtr kernel, int id, Vector4 value) { }

        /// <summary>
        /// Resolves by the third argument's type: this overload takes a Matrix4 by value and passes
        /// its address, while the overload taking IntPtr forwards a caller-supplied pointer to the
        /// same native entry point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueMatrix4_private(IntPtr kernel, int id, Matrix4 value)
        {
            unsafe
            {
                PS3Kernel_SetValueMatrix4_private(kernel, id, (IntPtr)(&value));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueColor_private(IntPtr kernel, int id, Color value)
        {
            unsafe
            {
                PS3Kernel_SetValueColor_private(kernel, id, (IntPtr)(&value));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueColor32_private(IntPtr kernel, int id, Color32 value)
        {
            unsafe
            {
                PS3Kernel_SetValueColor32_private(kernel, id, (IntPtr)(&value));
            }
        }

        /// <summary>
        /// The caller supplies a pointer to count floats, and that memory must stay pinned for the
        /// duration of the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueFloatArray_private(nint kernel, int id, IntPtr value, int count)
        {
            PS3Kernel_SetValueFloatArray_private(kernel, id, value, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueMatrix4_private(nint kernel, int id, IntPtr value)
        {
            PS3Kernel_SetValueMatrix4_private(kernel, id, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueMatrix4Array_private(nint kernel, int id, IntPtr value, int count)
        {
            PS3Kernel_SetValueMatrix4Array_private(kernel, id, value, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetValueSampler_private(nint kernel, int id, IntPtr sampler)
        {
            PS3Kernel_SetValueSampler_private(kernel, id, sampler);
        }

        /// <summary>
        /// Public so other code can add a native reference to a kernel pointer; the constructor
        /// calls it for every new wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddRef(IntPtr kernel)
        {
            PS3Kernel_AddRef(kernel);
        }
        
        /// <summary>
        /// Counterpart of AddRef that passes the pointer to the native release entry point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Release(IntPtr kernel)
        {
            PS3Kernel_Release(kernel);
        }
        
        #endregion
        #region External methods

        /// <summary>
        /// Every import uses the Cdecl calling convention and the "__Internal" library name, which
        /// makes the runtime look the symbols up in the executable itself.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetName_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static IntPtr PS3Kernel_GetName_private(IntPtr kernel);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_SetName_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_SetName_private(IntPtr material, IntPtr name);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_SetValueInt_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_SetValueInt_private(IntPtr kernel, int id, int value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_SetValueFloat_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_SetValueFloat_private(IntPtr kernel, int id, float value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_SetValueVector2_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_SetValueVector2_private(IntPtr kernel, int id, IntPtr value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_SetValueVector3_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_SetValueVector3_private(IntPtr kernel, int id, IntPtr value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_SetValueMatrix4_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_SetValueMatrix4_private(IntPtr kernel, int id, IntPtr value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_SetValueColor_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_SetValueColor_private(IntPtr kernel, int id, IntPtr value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_SetValueColor32_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_SetValueColor32_private(IntPtr kernel, int id, IntPtr value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_SetValueFloatArray_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_SetValueFloatArray_private(IntPtr kernel, int id, IntPtr value, int count);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_SetValueMatrix4_private0"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_SetValueMatrix4_private0(IntPtr kernel, int id, IntPtr value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_SetValueMatrix4Array_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_SetValueMatrix4Array_private(IntPtr kernel, int id, IntPtr value, int count);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetValueInt_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static int PS3Kernel_GetValueInt_private(IntPtr kernel, int id);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetValueFloat_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static float PS3Kernel_GetValueFloat_private(IntPtr kernel, int id);
        /// <summary>
        /// The struct getters return nothing; the native side writes the result through the ret
        /// pointer, which must point at storage of the matching struct size.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetValueVector2_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_GetValueVector2_private(IntPtr kernel, int id, IntPtr ret);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetValueVector3_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_GetValueVector3_private(IntPtr kernel, int id, IntPtr ret);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetValueMatrix4_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_GetValueMatrix4_private(IntPtr kernel, int id, IntPtr ret);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetValueColor_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_GetValueColor_private(IntPtr kernel, int id, IntPtr ret);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetValueColor32_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_GetValueColor32_private(IntPtr kernel, int id, IntPtr ret);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_SetValueSampler_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_SetValueSampler_private(IntPtr kernel, int id, IntPtr sampler);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetValueSampler_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static IntPtr PS3Kernel_GetValueSampler_private(IntPtr kernel, int id);
        /// <summary>
        /// Supplies the element count that GetIntArray and GetFloatArray use to size their buffers
        /// before asking for the copy.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetSizeArray_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static int PS3Kernel_GetSizeArray_private(IntPtr kernel, int id);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetValueIntArrayIndex_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static int PS3Kernel_GetValueIntArrayIndex_private(IntPtr kernel, int id, int index);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetValueFloatArrayIndex_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static float PS3Kernel_GetValueFloatArrayIndex_private(IntPtr kernel, int id, int index);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetValueVector2ArrayIndex_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_GetValueVector2ArrayIndex_private(IntPtr kernel, int id, int index, IntPtr ret);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetValueVector3ArrayIndex_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_GetValueVector3ArrayIndex_private(IntPtr kernel, int id, int index, IntPtr ret);
        /// <summary>
        /// The array getters fill the buffer behind array and return an int, which the callers here
        /// discard.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetValueIntArray_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static int PS3Kernel_GetValueIntArray_private(IntPtr kernel, int id, IntPtr array);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetValueFloatArray_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static int PS3Kernel_GetValueFloatArray_private(IntPtr kernel, int id, IntPtr array);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetValueVector2Array_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static int PS3Kernel_GetValueVector2Array_private(IntPtr kernel, int id, IntPtr array);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetValueVector3Array_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static int PS3Kernel_GetValueVector3Array_private(IntPtr kernel, int id, IntPtr array);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetValueVector4Array_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static int PS3Kernel_GetValueVector4Array_private(IntPtr kernel, int id, IntPtr array);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_AddRef"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_AddRef(IntPtr kernel);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_Release"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static void PS3Kernel_Release(IntPtr kernel);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetValueType_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static glitch.video.E_SHADER_PARAMETER_VALUE_TYPE PS3Kernel_GetValueType_private(IntPtr kernel, int id);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetParameterCount_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static int PS3Kernel_GetParameterCount_private(IntPtr kernel);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetParameterName_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static IntPtr PS3Kernel_GetParameterName_private(IntPtr kernel, int id);
        /// <summary>
        /// GetParameter treats a result of -1 from this entry point as "no parameter of that name".
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PS3Kernel_GetParameterId_private"), MethodImpl(MethodImplOptions.NoInlining)]
        extern static int PS3Kernel_GetParameterId_private(IntPtr kernel, IntPtr name);


        #endregion

        #endregion

        #region KernelParameter

        /// <summary>
        /// Reads like the material's null parameter, which it extends with the kernel's setters.
        /// </summary>
        private class NullKernelParameter : Material.NullMaterialParameter, IKernelParameter, IMaterialParameter
        {
            /// <summary>
            /// All setters of this class have empty bodies, so any value given to a parameter name
            /// the kernel lacks is silently dropped.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(int value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(float value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Vector2 value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Vector3 value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Vector4 value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Matrix4 value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Color value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Color32 value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(PS3Sampler value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Texture value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(int[] value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(float[] value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Vector2[] value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Vector3[] value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Vector4[] value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Matrix4[] value)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValueTexture(IntPtr value)
            {
            }

            public void SetValue(glitch.core.IReference value)
            {
            }

            /// <summary>
            /// Both flags are get-only auto-properties that are never assigned, so they read false;
            /// IsValid being false is how a caller can tell a missing parameter from a real one.
            /// </summary>
            public bool IsValid { [MethodImpl(MethodImplOptions.NoInlining)] get; }

            public bool IsGlobal { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        }

        /// <summary>
        /// Pairs a native parameter id with the kernel it belongs to; GetParameter creates it only
        /// for ids other than -1.
        /// </summary>
        private class KernelParameter : IKernelParameter, IMaterialParameter
        {
            private int id;

            private PS3Kernel kernel;

            /// <summary>
            /// Copied from kernel.Handle once in the constructor; later zeroing of the kernel's
            /// handle does not reach this field.
            /// </summary>
            private IntPtr kernelHandle;

            /// <summary>
            /// The last value given to any setter, boxed for value types; GetTexture, GetValueType
            /// and the sampler setter read it back.
            /// </summary>
            private object CachedValue;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public KernelParameter(PS3Kernel kernel, int id)
            {
                this.kernel = kernel;
                this.id = id;
                kernelHandle = kernel.Handle;
            }

            /// <summary>
            /// Records the value first and then writes it to the native kernel; the other value
            /// setters follow the same order.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(int value)
            {
                CachedValue = value;
                SetValueInt_private(kernelHandle, id, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(float value)
            {
                CachedValue = value;
                SetValueFloat_private(kernelHandle, id, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Vector2 value)
            {
                CachedValue = value;
                SetValueVector2_private(kernelHandle, id, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Vector3 value)
            {
                CachedValue = value;
                SetValueVector3_private(kernelHandle, id, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Vector4 value)
            {
                CachedValue = value;
                SetValueVector4_private(kernelHandle, id, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Color value)
            {
                CachedValue = value;
                SetValueColor_private(kernelHandle, id, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Color32 value)
            {
                CachedValue = value;
                SetValueColor32_private(kernelHandle, id, value);
            }

            /// <summary>
            /// init is true on the first call and whenever a different sampler object is passed:
            /// SetValue(s) gives true, SetValue(s) again gives false, and SetValue(t) gives true;
            /// the native slot is looked up again on every call.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(PS3Sampler value)
            {
                // The kernel holds a native sampler in this slot; the managed sampler writes its settings
                // into it, all of them the first time.
                var init = !ReferenceEquals(CachedValue, value);
                CachedValue = value;
                var sampler = PS3Kernel_GetValueSampler_private(kernelHandle, id);
                // CachedValue has already been updated, so a null sampler or a zero native slot
                // still changes what is cached even though nothing is bound.
                if (value != null && sampler != IntPtr.Zero)
                    value.Bind(sampler, init);
            }

            /// <summary>
            /// The texture is kept only in CachedValue, which is where GetTexture reads it from.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Texture value)
            {
                CachedValue = value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(int[] value)
            {
                CachedValue = value;
            }

            /// <summary>
            /// fixed pins the array so the garbage collector cannot move it while native code reads
            /// it; an empty array yields a null pointer with a count of 0, and a null array is
            /// cached and then throws NullReferenceException when its Length is read.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(float[] value)
            {
                CachedValue = value;
                unsafe
                {
                    fixed (float* ptr = value)
                        SetValueFloatArray_private(kernelHandle, id, (IntPtr)ptr, value.Length);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Vector2[] value)
            {
                CachedValue = value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Vector3[] value)
            {
                CachedValue = value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Vector4[] value)
            {
                CachedValue = value;
            }

            /// <summary>
            /// The Matrix4 is passed by value, so its overload of the static helper takes the
            /// address of the helper's own copy.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Matrix4 value)
            {
                CachedValue = value;
                SetValueMatrix4_private(kernelHandle, id, value);
            }

            /// <summary>
            /// Pinned the same way as the float array, with the element count taken from the array
            /// length.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(Matrix4[] value)
            {
                CachedValue = value;
                unsafe
                {
                    fixed (Matrix4* ptr = value)
                        SetValueMatrix4Array_private(kernelHandle, id, (IntPtr)ptr, value.Length);
                }
            }

            /// <summary>
            /// Caches a boxed IntPtr, so GetTexture's "as Texture" returns null after this call.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValueTexture(IntPtr value)
            {
                CachedValue = value;
            }

            public void SetValue(glitch.core.IReference value)
            {
                CachedValue = value;
            }

            /// <summary>
            /// True for every instance built by GetParameter, because ids of -1 are turned into the
            /// null parameter instead.
            /// </summary>
            public bool IsValid { [MethodImpl(MethodImplOptions.NoInlining)] get { return id != -1; } }

            public bool IsGlobal { [MethodImpl(MethodImplOptions.NoInlining)] get { return false; } }

            /// <summary>
            /// Reads the current native value rather than CachedValue, so a value set by another
            /// path on the native side shows up here.
            /// </summary>
            public int GetInt() { return PS3Kernel_GetValueInt_private(kernelHandle, id); }
            public float GetFloat() { return PS3Kernel_GetValueFloat_private(kernelHandle, id); }
            /// <summary>
            /// The &amp; operator does not need ret to be assigned beforehand, and afterwards ret
            /// counts as assigned; the native call fills it before it is returned.
            /// </summary>
            public Matrix4 GetMatrix4() { Matrix4 ret; unsafe { PS3Kernel_GetValueMatrix4_private(kernelHandle, id, (IntPtr)(&ret)); } return ret; }
            /// <summary>
            /// The kernel keeps no texture of its own; this is the texture last given to SetValue.
            /// </summary>
            public Texture GetTexture() { return CachedValue as Texture; }
            /// <summary>
            /// Each call asks the native kernel, so the size is never cached on the managed side.
            /// </summary>
            public int GetArraySize() { return PS3Kernel_GetSizeArray_private(kernelHandle, id); }
            public int GetValueIntArrayIndex(int index) { return PS3Kernel_GetValueIntArrayIndex_private(kernelHandle, id, index); }
            public float GetValueFloatArrayIndex(int index) { return PS3Kernel_GetValueFloatArrayIndex_private(kernelHandle, id, index); }

            /// <summary>
            /// Uses two native calls, one for the size and one for the copy: a size of 4 allocates
            /// int[4], pins it and lets the native side fill it, while a size of 0 pins an empty
            /// array, which gives a null pointer.
            /// </summary>
            public int[] GetIntArray()
            {
                var values = new int[GetArraySize()];
                unsafe { fixed (int* ptr = values) PS3Kernel_GetValueIntArray_private(kernelHandle, id, (IntPtr)ptr); }
                return values;
            }

            /// <summary>
            /// Sized and filled the same way as GetIntArray.
            /// </summary>
            public float[] GetFloatArray()
            {
                var values = new float[GetArraySize()];
                unsafe { fixed (float* ptr = values) PS3Kernel_GetValueFloatArray_private(kernelHandle, id, (IntPtr)ptr); }
                return values;
            }

            /// <summary>
            /// The type of the value last set, or null before any.
            /// </summary>
            public Type GetValueType() { return CachedValue?.GetType(); }

            /// <summary>
            /// Kernel parameters carry no metadata here, so every key gives null.
            /// </summary>
            public string GetMetadata(string key) { return null; }

            /// <summary>
            /// One static instance is shared by all kernels and all missing names; it keeps no
            /// state, so sharing it is harmless.
            /// </summary>
            private static readonly NullKernelParameter nullParameter = new NullKernelParameter();

            public static NullKernelParameter NullParameter
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return nullParameter; }
            }
        }

        #endregion

        /// <summary>
        /// Each member is given an explicit value from 0 to 7, so its number stays fixed if the
        /// members are reordered.
        /// </summary>
        public enum EShaderParameterType
        {
            Float = 0x0,
            Vector2 = 0x01,
            Vector3 = 0x02,
            Vector4 = 0x03,
            Matrix4 = 0x04,
            Sampler = 0x05,
            Color = 0x06,
            Color32 = 0x07,
        }

        /// <summary>
        /// The kernel's parameter of that name, looked up natively once and kept; the null
        /// parameter, whose setters do nothing, when the kernel has none of that name.
        /// </summary>
        public IKernelParameter GetParameter(string name)
        {
            // The dictionary is created only when the first parameter is requested.
            if (parameters == null)
                parameters = new Dictionary<string, IKernelParameter>();
            IKernelParameter parameter;
            // A cache hit returns the same instance as before, so every caller asking for one name
            // shares that parameter's CachedValue and sampler binding state.
            if (parameters.TryGetValue(name, out parameter))
                return parameter;
            // The name is copied to unmanaged ANSI memory just for the id lookup and freed in the
            // finally block, even if the native call throws.
            IntPtr namePtr = name == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(name);
            int id;
            try
            {
                id = PS3Kernel_GetParameterId_private(Handle, namePtr);
            }
            finally
            {
                if (namePtr != IntPtr.Zero) Marshal.FreeHGlobal(namePtr);
            }
            // An unknown name is cached as the null parameter too: asking for a missing name twice
            // makes one native lookup and returns the shared null parameter both times.
            parameter = id == -1 ? (IKernelParameter)KernelParameter.NullParameter : new KernelParameter(this, id);
            parameters[name] = parameter;
            return parameter;
        }
    }
}
