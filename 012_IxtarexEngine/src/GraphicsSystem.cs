/*
 * Wraps a native graphics-system object that is reached through a raw pointer, and forwards each
 * call to a C entry point linked into the process. The constructor creates the native object
 * through ConstructNative and publishes the wrapper as Instance. The ISystem OnCreate callback
 * then runs native initialisation, and OnDestroy raises OnBeforeDestroy before disposing, which
 * destroys the native object at most once. Strings are copied into ANSI buffers that are freed in
 * finally blocks, and structs are passed by the address of a local copy. The RenderPassState
 * overload of SetRenderTarget first applies any state changes queued with EnqueueTweak.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The DependsOn attribute names PerformanceOptionSystem as a dependency of this system; what
    /// that means for creation order is decided by whatever reads the attribute.
    /// </summary>
    [DependsOn(typeof(PerformanceOptionSystem))]
    public class GraphicsSystem : System.IDisposable, INativeReference, ISystem
    {
        /// <summary>
        /// Passed as the second argument of the two-argument Init_private overload. The members are
        /// numbered 0, 1 and 2 in sequence rather than as separate bits.
        /// </summary>
        public enum CreationFlags
        {
            None = 0,
            BreakOnError,
            ParallelRendering
        }

        /// <summary>
        /// Ordered from Debug (0) up to Fatal (4), with None (5) last. Passed as the first argument
        /// of the two-argument Init_private overload.
        /// </summary>
        public enum ReportLevel
        {
            Debug = 0,
            Info,
            Warning,
            Error,
            Fatal,
            None
        }

        /// <summary>
        /// Pointer to the native object. IntPtr.Zero means it was never created or has already been
        /// destroyed, and CloseHandle tests exactly that value.
        /// </summary>
        [TemplateIgnore(true)]
        private System.IntPtr self;

        /// <summary>
        /// Raised from CloseHandle after disposed is set but before the native destructor runs, so
        /// handlers still see a live self pointer.
        /// </summary>
        protected event System.Action Disposing;

        /// <summary>
        /// Initializes the pimpl.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            // Replaces any earlier pointer without destroying what it pointed to. In the code
            // shown it is reached only from ConstructNative, which the constructor calls once.
            self = _self;
            // Controls whether Dispose does anything. When false, Dispose returns at once and the
            // native object is never destroyed through this wrapper. ConstructNative relies on the
            // default of true.
            this.autoDestroy = autoDestroy;
        }

        /// <summary>
        /// Tears down the native object once. The non-zero check makes a second call, or a call
        /// before construction, do nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            if (self != IntPtr.Zero)
            {
                // Set before the handlers run, so a Disposing handler that calls Dispose again
                // finds disposed already true and returns without recursing.
                disposed = true;
                Disposing?.Invoke();
                GraphicsSystem_Destruct(self);
                // Clearing the pointer after the destructor is what turns later CloseHandle calls
                // into no-ops.
                self = IntPtr.Zero;
            }
        }

        /// <summary>
        /// The explicit interface implementation just forwards to the public Dispose, so a using
        /// block and a direct call behave the same way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// Releases the native object and then tells the garbage collector not to run a finalizer
        /// for this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Both conditions must hold. After the first successful call disposed is true, so
            // repeat calls are skipped; with autoDestroy false the method does nothing even the
            // first time.
            if (!disposed && autoDestroy)
            {
                Dispose2(true);
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Overridable hook for subclasses. The base version closes the native handle whatever the
        /// value of disposing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            CloseHandle();
        }

        /// <summary>
        /// Called from the base constructor. An override therefore runs before the derived class's
        /// constructor body and can install a different native object through InitSelf.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
            InitSelf(GraphicsSystem_Construct());
        }

        /// <summary>
        /// Lets other wrappers read this object's native pointer. SetRenderTarget reads a
        /// RenderTarget's pointer the same way, by casting it to INativeReference.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return self;
            }
        }

        /// <summary>
        /// Assigned only in InitSelf. Read by Dispose to decide whether tearing down is allowed.
        /// </summary>
        private bool autoDestroy;
        /// <summary>
        /// Set by CloseHandle and never cleared. It keeps Dispose from running twice.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Destroys the native object that the self pointer refers to.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_Destruct")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_Destruct(System.IntPtr self);
        /// <summary>
        /// Creates the native object and returns its pointer, which ConstructNative stores through
        /// InitSelf.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_Construct")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern System.IntPtr GraphicsSystem_Construct();
        /// <summary>
        /// Initialisation variant that takes no settings; used by ISystem.OnCreate.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_Init_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_Init_private(System.IntPtr self);
        /// <summary>
        /// Initialisation variant that also receives a report level and creation flags. Both enums
        /// cross the boundary as their integer values.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_Init_private0")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_Init_private0(System.IntPtr self, GraphicsSystem.ReportLevel reportLevel, GraphicsSystem.CreationFlags creationFlags);
        /// <summary>
        /// Runs native initialisation on the existing self pointer, so it needs ConstructNative to
        /// have run first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Init_private()
        {
            GraphicsSystem_Init_private(self);
        }

        /// <summary>
        /// Same as the parameterless version, but passes the report level and creation flags
        /// through unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Init_private(GraphicsSystem.ReportLevel reportLevel, GraphicsSystem.CreationFlags creationFlags)
        {
            GraphicsSystem_Init_private0(self, reportLevel, creationFlags);
        }

        /// <summary>
        /// Numbered in order from OpenGL (0) to Unknown (4). The native GetDriverFamily entry point
        /// returns this type.
        /// </summary>
        public enum DriverFamily
        {
            OpenGL = 0,
            DirectX,
            Vulkan,
            Metal,
            Unknown
        }

        /// <summary>
        /// Returns the driver family for this instance as the enum's integer value.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_GetDriverFamily")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern GraphicsSystem.DriverFamily GraphicsSystem_GetDriverFamily(System.IntPtr self);
        /// <summary>
        /// Takes the file name as a raw pointer to an ANSI string, or IntPtr.Zero.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_ShowSplashScreen")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_ShowSplashScreen(System.IntPtr self, System.IntPtr splashscreenFileName);
        /// <summary>
        /// Copies the file name into unmanaged memory for the duration of one native call. The
        /// buffer is freed as soon as the call returns, so the native side cannot hold on to that
        /// pointer afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowSplashScreen(string splashscreenFileName)
        {
            // A null name is passed as IntPtr.Zero. Otherwise the string is converted to the
            // system ANSI code page and null-terminated, so characters outside that code page may
            // not arrive intact.
            IntPtr splashscreenFileNamePtr = splashscreenFileName == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(splashscreenFileName);
            try
            {
                GraphicsSystem_ShowSplashScreen(self, splashscreenFileNamePtr);
            }
            finally
            {
                // Runs even if the native call throws, so the buffer is not leaked. The zero check
                // skips the free when a null name was passed.
                if (splashscreenFileNamePtr != IntPtr.Zero) Marshal.FreeHGlobal(splashscreenFileNamePtr);
            }
        }

        /// <summary>
        /// Returns the cache size in kilobytes for this instance.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_GetAnimationStreamingCacheSizeKb")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int GraphicsSystem_GetAnimationStreamingCacheSizeKb(System.IntPtr self);
        /// <summary>
        /// Sets the cache size for this instance in kilobytes.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_SetAnimationStreamingCacheSizeKb")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_SetAnimationStreamingCacheSizeKb(System.IntPtr self, int cacheSize);
        /// <summary>
        /// cache size in kb for the animation streaming
        /// </summary>
        public int AnimationStreamingCacheSizeKb
        {
            // Passes the value through with no range check. For example, 4096 asks for a 4 MiB
            // cache, and a negative number reaches the native side unchanged.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                GraphicsSystem_SetAnimationStreamingCacheSizeKb(self, value);
            }
        }

        private System.Action disposingHandler;

        /// <summary>
        /// Hands the native side a pointer to a post-process manager object.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_SetPostProcessManager_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_SetPostProcessManager_private(System.IntPtr self, System.IntPtr instance);
        /// <summary>
        /// Passes the given pointer through as it is; no conversion from a managed
        /// PostProcessManager happens here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetPostProcessManager_private(IntPtr instance)
        {
            GraphicsSystem_SetPostProcessManager_private(self, instance);
        }

        /// <summary>
        /// Native entry point behind CommitRenderWarmup.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_CommitRenderWarmup")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_CommitRenderWarmup(System.IntPtr self);
        /// <summary>
        /// Forwards to the native side with only the self pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CommitRenderWarmup()
        {
            GraphicsSystem_CommitRenderWarmup(self);
        }

        /// <summary>
        /// Static entry point: it takes no instance pointer, so disabling a feature is not tied to
        /// any GraphicsSystem object.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_DisableFeature")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_DisableFeature(GraphicsSystem.VideoDriverFeature feature);
        /// <summary>
        /// Internal static wrapper that passes the feature's integer value straight through.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisableFeature(GraphicsSystem.VideoDriverFeature feature)
        {
            GraphicsSystem_DisableFeature(feature);
        }

        /// <summary>
        /// Static query for a single feature. The result is marshalled as a one-byte bool to match
        /// a native one-byte bool instead of the default four-byte Win32 BOOL.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_QueryFeature")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool GraphicsSystem_QueryFeature(GraphicsSystem.VideoDriverFeature feature);
        /// <summary>
        /// Each member has an explicit integer value from 0 to 81, and these numbers are what
        /// crosses the native boundary, so reordering or inserting members would change which
        /// feature is meant.
        /// </summary>
        public enum VideoDriverFeature : int
        {
            STENCIL_BUFFER = 0,
            RENDER_TO_TARGET = 1,
            MULTITEXTURE = 2,
            TEXTURE_2D = 3,
            TEXTURE_2D_ARRAY = 4,
            TEXTURE_3D = 5,
            TEXTURE_CUBE_MAP = 6,
            TEXTURE_CUBE_MAP_ARRAY = 7,
            TEXTURE_SHADOW_SAMPLERS = 8,
            TEXTURE_NSQUARE = 9,
            TEXTURE_NPOT = 10,
            TEXTURE_NPOT_MIPMAP = 11,
            TEXTURE_LINEAR_UNIFORM_PITCH = 12,
            TEXTURE_TILED_32 = 13,
            TEXTURE_SWIZZLED = 14,
            MIN_MAX_TEXTURE_LOD = 15,
            ANISOTROPIC_TEXTURE_FILTER = 16,
            TEXTURE_REPEATED_NPOT = 17,
            TEXTURE_MIRROR = 18,
            TEXTURE_SRGB_DECODE = 19,
            DEPTH_TEXTURE = 20,
            DEPTH_TEXTURE_CUBE_MAP = 21,
            DEPTH_STENCIL_TEXTURE = 22,
            DEPTH_TEXTURE_SAMPLING = 23,
            FLOAT_TEXTURE = 24,
            SRGB = 25,
            TEXTURE_DATA_READ_BACK = 26,
            GENERATE_MIPMAPS = 27,
            GENERATE_MIPMAPS_COMPRESSED = 28,
            GENERATE_MIPMAPS_SRGB = 29,
            MAP_TEXTURE_WHOLE = 30,
            SPARSE_VERTEX_BUFFER = 31,
            PIXEL_BUFFER_OBJECT = 32,
            BUFFER_USAGE_READ = 33,
            BUFFER_USAGE_COPY = 34,
            BEST_WITH_FRONT_TO_BACK_SORTING = 35,
            BLEND_EQUATION = 36,
            BLENDING_SEPARATE = 37,
            BLEND_COLOR = 38,
            STENCIL_SEPARATE = 39,
            POINT_SPRITE = 40,
            ALPHA_TEST_RENDER_STATE = 41,
            FORCE_COMMIT_TEXTURE = 42,
            FORCE_COMMIT_SHADER = 43,
            HW_MAP_BUFFER = 44,
            HW_MAP_BUFFER_READ = 45,
            HW_MAP_BUFFER_RANGE = 46,
            HW_MAP_UNSYNCHRONIZED = 47,
            HW_MAP_EXPLICIT_FLUSH = 48,
            HW_MAP_BUFFER_PERSISTENT = 49,
            NV_COVERAGE_SAMPLE_AA = 50,
            FRAMEBUFFER_MULTISAMPLE = 51,
            FRAMEBUFFER_DEPTH_MULTISAMPLE = 52,
            FRAMEBUFFER_STENCIL_MULTISAMPLE = 53,
            FRAMEBUFFER_MULTISAMPLE_STORE = 54,
            FRAMEBUFFER_MULTISAMPLE_RENDERBUFFER_RESOLVE = 55,
            FRAMEBUFFER_WITH_TEXTURE_MIPMAP_LEVEL = 56,
            FRAMEBUFFER_DISCARD = 57,
            QUERY = 58,
            QUERY_SAMPLE_COUNT = 59,
            QUERY_PREDICATE = 60,
            QUERY_PREDICATE_CONSERVATIVE = 61,
            QUERY_PRIMITIVES_GENERATED = 62,
            QUERY_TRANSFORM_FEEDBACK_PRIMITIVES_WRITTEN = 63,
            QUERY_TIME_ELAPSED = 64,
            SYNC = 65,
            SYNC_MULTITHREADED_QUERY = 66,
            TRANSFORM_FEEDBACK = 67,
            DRAW_INSTANCED = 68,
            DRAW_INSTANCED_ARRAYS = 69,
            COMPILED_SHADER_CACHE = 70,
            COMPUTE_SHADER = 71,
            SHADER_FRAMEBUFFER_FETCH = 72,
            SHADER_FRAMEBUFFER_FETCH_DEPTH_STENCIL = 73,
            FRAGMENT_SHADER_HIGHP = 74,
            SHADER_VERTEX_ID = 75,
            ATTRIBUTE_LESS_DRAW = 76,
            PARAMETER_BLOCK = 77,
            DEPTH_STENCIL_BUFFER_READBACK = 78,
            PARALLEL_RENDER_MODE = 79,
            CONTEXT_GRAPHIC_THREAD = 80,
            SHADER_STORAGE = 81,
            /// <summary>
            /// COUNT equals the number of real entries (0 through 81, which is 82 members) rather
            /// than naming a feature of its own.
            /// </summary>
            COUNT = 82
        }

        /// <summary>
        /// Public to read, but only code in this class can assign it.
        /// </summary>
        public PostProcessManager PostProcessManager {get; private set;}

        private PostProcessManager postProcessManager;
        private System.Action beforeDestroyHandler;

        /// <summary>
        /// Three flags, each marshalled as a single byte through MarshalAs I1.
        /// </summary>
        public struct PixelFormatInfo
        {
            [MarshalAs(UnmanagedType.I1)]
            public bool SupportsTexture;
            [MarshalAs(UnmanagedType.I1)]
            public bool SupportsRenderBuffer;
            [MarshalAs(UnmanagedType.I1)]
            public bool SupportsRenderTarget;
        }
        /// <summary>
        /// Takes a result pointer as ret instead of returning a value.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_AcquireGLExtensions_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_AcquireGLExtensions_private(System.IntPtr self, System.IntPtr ret);
        private System.Collections.Generic.HashSet<System.String> glExtensions;
        /// <summary>
        /// A pointer and count pair. With the default sequential struct layout the fields stay in
        /// this order: pointer first, then the int.
        /// </summary>
        public struct TempStringArray_private
        {
            public System.IntPtr Data;
            public int Count;
        }
        /// <summary>
        /// Receives the address of a TempStringArray_private.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_ReleaseGLExtensions_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_ReleaseGLExtensions_private(System.IntPtr self, System.IntPtr exts);
        /// <summary>
        /// Hands the array back to the native side by the address of this method's own parameter
        /// copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ReleaseGLExtensions_private(GraphicsSystem.TempStringArray_private exts)
        {
            unsafe
            {
                // exts is a by-value parameter on the stack, so taking its address needs no
                // pinning. The pointer is valid only until this call returns.
                GraphicsSystem_ReleaseGLExtensions_private(self, (IntPtr)(&exts));
            }
        }

        /// <summary>
        /// Get-only auto-property, so it can be assigned only from a constructor of this class.
        /// </summary>
        public System.Collections.Generic.IReadOnlyCollection<System.String> GLExtensions {[MethodImpl(MethodImplOptions.NoInlining)]get;}

        /// <summary>
        /// Fills the struct behind ret for the given pixel format.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_GetPixelFormatInfo")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_GetPixelFormatInfo(System.IntPtr self, glitch.video.E_PIXEL_FORMAT fmt, System.IntPtr ret);
        /// <summary>
        /// Static getter entry point with a one-byte bool result; no instance pointer is involved.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_GetEnableIOSOpenGLMultithreadedDriver")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool GraphicsSystem_GetEnableIOSOpenGLMultithreadedDriver();
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_SetEnableIOSOpenGLMultithreadedDriver")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_SetEnableIOSOpenGLMultithreadedDriver([MarshalAs(UnmanagedType.I1)] bool value);
        /// <summary>
        /// Static, so it can be set before any GraphicsSystem exists. The value goes straight to
        /// the native side as a one-byte bool.
        /// </summary>
        public static bool EnableIOSOpenGLMultithreadedDriver
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                GraphicsSystem_SetEnableIOSOpenGLMultithreadedDriver(value);
            }
        }

        /// <summary>
        /// Static native getter for the default opaque sorting method.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_GetDefaultOpaqueSortingMethod")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern OpaqueSortingMethod GraphicsSystem_GetDefaultOpaqueSortingMethod();
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_SetDefaultOpaqueSortingMethod")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_SetDefaultOpaqueSortingMethod(OpaqueSortingMethod method);
        /// <summary>
        /// Static setter that forwards the method's integer value to the native side without any
        /// instance.
        /// </summary>
        public static OpaqueSortingMethod DefaultOpaqueSortingMethod
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                GraphicsSystem_SetDefaultOpaqueSortingMethod(value);
            }
        }

        /// <summary>
        /// Immediate is 0 and Parallel is 1. Passed with every SetRenderTarget call.
        /// </summary>
        public enum ThreadMode
        {
            Immediate = 0,
            Parallel
        }

        /// <summary>
        /// Native entry point behind Run_private.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_Run_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_Run_private(System.IntPtr self);
        /// <summary>
        /// Forwards to the native side with only the self pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Run_private()
        {
            GraphicsSystem_Run_private(self);
        }

        /// <summary>
        /// Variant that receives a pointer to a clear color.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_SetRenderTarget_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_SetRenderTarget_private(System.IntPtr self, System.IntPtr target, GraphicsSystem.ThreadMode mode, System.IntPtr clearColor, ClearBufferBit clearBuffers);
        /// <summary>
        /// Variant that receives a pointer to a native render pass state, which may be IntPtr.Zero.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_SetRenderTarget_private0")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_SetRenderTarget_private0(System.IntPtr self, System.IntPtr target, GraphicsSystem.ThreadMode mode, System.IntPtr state, ClearBufferBit clearBuffers);
        /// <summary>
        /// Passes the clear color by the address of the parameter copy, which stays valid only for
        /// the duration of the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetRenderTarget_private(System.IntPtr target, GraphicsSystem.ThreadMode mode, Color clearColor, ClearBufferBit clearBuffers)
        {
            unsafe
            {
                GraphicsSystem_SetRenderTarget_private(self, target, mode, (IntPtr)(&clearColor), clearBuffers);
            }
        }

        /// <summary>
        /// Passes the state pointer through unchanged. The SetRenderTarget overload without a state
        /// calls this with IntPtr.Zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetRenderTarget_private(System.IntPtr target, GraphicsSystem.ThreadMode mode, System.IntPtr state, ClearBufferBit clearBuffers)
        {
            GraphicsSystem_SetRenderTarget_private0(self, target, mode, state, clearBuffers);
        }

        /// <summary>
        /// A null target becomes IntPtr.Zero. If clearBuffers is omitted, ClearBufferBit.All is
        /// used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetRenderTarget(RenderTarget target, GraphicsSystem.ThreadMode mode, Color clearColor, ClearBufferBit clearBuffers = ClearBufferBit.All)
        {
            // The cast to INativeReference is needed because Self is implemented explicitly and is
            // not visible on RenderTarget directly.
            this.SetRenderTarget_private(target == null ? IntPtr.Zero : ((INativeReference)target).Self, mode, clearColor, clearBuffers);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetRenderTarget(RenderTarget target, GraphicsSystem.ThreadMode mode, ClearBufferBit clearBuffers = ClearBufferBit.All)
        {
            // No pass state: the native side keeps the current one.
            this.SetRenderTarget_private(target == null ? IntPtr.Zero : ((INativeReference)target).Self, mode, IntPtr.Zero, clearBuffers);
        }

        /// <summary>
        /// Only this overload drains the tweak queue; the color and no-state overloads leave queued
        /// tweaks for a later call. Tweaks run first-in first-out, so with A queued before B the
        /// state passed on is B(A(state)).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetRenderTarget(RenderTarget target, GraphicsSystem.ThreadMode mode, GraphicsSystem.RenderPassState state, ClearBufferBit clearBuffers = ClearBufferBit.All)
        {
            Func<GraphicsSystem.RenderPassState, GraphicsSystem.RenderPassState> tweak;
            // Each tweak receives a copy of the struct. Because copies share the native handle,
            // setter calls inside a tweak change the shared native state, while a tweak that
            // returns a struct with another handle redirects the call to that handle. The loop
            // ends when the queue is empty, so a tweak queued by another thread while the loop
            // runs may be applied in this same call. A null tweak throws NullReferenceException
            // here.
            while (this.tweaks.TryDequeue(out tweak))
                state = tweak(state);
            // Uses the handle of the struct returned by the last tweak, or the original handle if
            // the queue was empty.
            this.SetRenderTarget_private(target == null ? IntPtr.Zero : ((INativeReference)target).Self, mode, state.Handle, clearBuffers);
        }

        /// <summary>
        /// Native entry point behind UnsetRenderTarget_private.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_UnsetRenderTarget_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_UnsetRenderTarget_private(System.IntPtr self);
        /// <summary>
        /// Forwards to the native side with only the self pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UnsetRenderTarget_private()
        {
            GraphicsSystem_UnsetRenderTarget_private(self);
        }

        /// <summary>
        /// Internal entry point for other engine code; it only calls the protected wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void UnsetRenderTarget()
        {
            UnsetRenderTarget_private();
        }

        /// <summary>
        /// Returns whether a target is set, marshalled as a one-byte bool.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_HasRenderTarget_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool GraphicsSystem_HasRenderTarget_private(System.IntPtr self);
        /// <summary>
        /// Receives a state pointer and the buffers to clear.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_BeginSubpass")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_BeginSubpass(System.IntPtr self, System.IntPtr state, ClearBufferBit clearBuffers);
        /// <summary>
        /// Passes the state pointer through unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void BeginSubpass(IntPtr state, ClearBufferBit clearBuffers)
        {
            GraphicsSystem_BeginSubpass(self, state, clearBuffers);
        }

        /// <summary>
        /// Unwraps the struct's handle and defers to the pointer overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void BeginSubpass(GraphicsSystem.RenderPassState state, ClearBufferBit clearBuffers)
        {
            BeginSubpass(state.Handle, clearBuffers);
        }

        /// <summary>
        /// Native entry point behind EndSubpass.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_EndSubpass")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_EndSubpass(System.IntPtr self);
        /// <summary>
        /// Forwards to the native side with only the self pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void EndSubpass()
        {
            GraphicsSystem_EndSubpass(self);
        }

        /// <summary>
        /// Static: it creates a state object that belongs to no particular GraphicsSystem and
        /// returns its pointer. RenderPassState.Create stores that pointer.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_CreateRenderPassState_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern System.IntPtr GraphicsSystem_CreateRenderPassState_private();

        /// <summary>
        /// Destroys a state created by the previous entry point.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_DestroyRenderPassState_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_DestroyRenderPassState_private(System.IntPtr state);
        /// <summary>
        /// Called by RenderPassState.Dispose only when the handle is non-zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void DestroyRenderPassState_private(IntPtr state)
        {
            GraphicsSystem_DestroyRenderPassState_private(state);
        }

        /// <summary>
        /// Getter entry point for the technique map setting of a state.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_GetRenderPassStateMaterialTechniqueMap_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern System.IntPtr GraphicsSystem_GetRenderPassStateMaterialTechniqueMap_private(System.IntPtr state);
        /// <summary>
        /// Setter entry point that takes the map as a pointer to an ANSI string.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_SetRenderPassStateMaterialTechniqueMap_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_SetRenderPassStateMaterialTechniqueMap_private(System.IntPtr state, System.IntPtr value);
        /// <summary>
        /// Same marshalling as ShowSplashScreen: null becomes IntPtr.Zero, and otherwise a
        /// temporary ANSI copy is made and freed in finally once the call returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetRenderPassStateMaterialTechniqueMap_private(IntPtr state, string value)
        {
            IntPtr valuePtr = value == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(value);
            try
            {
                GraphicsSystem_SetRenderPassStateMaterialTechniqueMap_private(state, valuePtr);
            }
            finally
            {
                if (valuePtr != IntPtr.Zero) Marshal.FreeHGlobal(valuePtr);
            }
        }

        /// <summary>
        /// Writes the state's viewport through ret.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_GetRenderPassStateViewport_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_GetRenderPassStateViewport_private(System.IntPtr state, System.IntPtr ret);
        /// <summary>
        /// Reads the new viewport from the address passed as value.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_SetRenderPassStateViewport_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_SetRenderPassStateViewport_private(System.IntPtr state, System.IntPtr value);
        /// <summary>
        /// Passes the AxisBox2 by the address of its parameter copy, so the managed struct's field
        /// layout is what the native side reads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetRenderPassStateViewport_private(IntPtr state, AxisBox2 value)
        {
            unsafe
            {
                GraphicsSystem_SetRenderPassStateViewport_private(state, (IntPtr)(&value));
            }
        }

        /// <summary>
        /// Writes the state's clear color through ret.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_GetRenderPassStateClearColor_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_GetRenderPassStateClearColor_private(System.IntPtr state, System.IntPtr ret);
        /// <summary>
        /// Reads the new clear color from the address passed as value.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_SetRenderPassStateClearColor_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_SetRenderPassStateClearColor_private(System.IntPtr state, System.IntPtr value);
        /// <summary>
        /// Passes the color by the address of its parameter copy, valid only for this call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetRenderPassStateClearColor_private(IntPtr state, Color value)
        {
            unsafe
            {
                GraphicsSystem_SetRenderPassStateClearColor_private(state, (IntPtr)(&value));
            }
        }

        /// <summary>
        /// Returns the state's clear depth as a float.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_GetRenderPassStateClearDepth_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern float GraphicsSystem_GetRenderPassStateClearDepth_private(System.IntPtr state);
        /// <summary>
        /// Sets the state's clear depth from a float.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_SetRenderPassStateClearDepth_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_SetRenderPassStateClearDepth_private(System.IntPtr state, float value);
        /// <summary>
        /// Passes the float by value, with no range check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetRenderPassStateClearDepth_private(IntPtr state, float value)
        {
            GraphicsSystem_SetRenderPassStateClearDepth_private(state, value);
        }

        /// <summary>
        /// Returns the state's clear stencil value as an int.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_GetRenderPassStateClearStencil_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int GraphicsSystem_GetRenderPassStateClearStencil_private(System.IntPtr state);
        /// <summary>
        /// Sets the state's clear stencil value from an int.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_SetRenderPassStateClearStencil_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_SetRenderPassStateClearStencil_private(System.IntPtr state, int value);
        /// <summary>
        /// Passes the int by value, unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetRenderPassStateClearStencil_private(IntPtr state, int value)
        {
            GraphicsSystem_SetRenderPassStateClearStencil_private(state, value);
        }

        /// <summary>
        /// Two floats, near before far. Passed by address, so the field order is part of the native
        /// contract.
        /// </summary>
        public struct DepthRange
        {
            public float nearValue;
            public float farValue;
        }

        /// <summary>
        /// Writes the state's depth range through ret.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_GetRenderPassStateDepthRange_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_GetRenderPassStateDepthRange_private(System.IntPtr state, System.IntPtr ret);
        /// <summary>
        /// Reads the new depth range from the address passed as value.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_SetRenderPassStateDepthRange_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_SetRenderPassStateDepthRange_private(System.IntPtr state, System.IntPtr value);
        /// <summary>
        /// Passes the pair by the address of its parameter copy; nothing checks that near is at
        /// most far.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetRenderPassStateDepthRange_private(IntPtr state, GraphicsSystem.DepthRange value)
        {
            unsafe
            {
                GraphicsSystem_SetRenderPassStateDepthRange_private(state, (IntPtr)(&value));
            }
        }

        /// <summary>
        /// Returns whether the state's scissor test is on, as a one-byte bool.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_GetRenderPassStateScissorTestEnable_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool GraphicsSystem_GetRenderPassStateScissorTestEnable_private(System.IntPtr state);
        /// <summary>
        /// Sets the state's scissor test flag as a one-byte bool.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_SetRenderPassStateScissorTestEnable_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_SetRenderPassStateScissorTestEnable_private(System.IntPtr state, [MarshalAs(UnmanagedType.I1)] bool value);
        /// <summary>
        /// Forwards the flag unchanged to the extern method, which declares the one-byte
        /// marshalling itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetRenderPassStateScissorTestEnable_private(IntPtr state, [MarshalAs(UnmanagedType.I1)] bool value)
        {
            GraphicsSystem_SetRenderPassStateScissorTestEnable_private(state, value);
        }

        /// <summary>
        /// Writes the state's scissor rectangle through ret.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_GetRenderPassStateScissor_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_GetRenderPassStateScissor_private(System.IntPtr state, System.IntPtr ret);
        /// <summary>
        /// Reads the new scissor rectangle from the address passed as value.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_SetRenderPassStateScissor_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_SetRenderPassStateScissor_private(System.IntPtr state, System.IntPtr value);
        /// <summary>
        /// Passes the rectangle by the address of its parameter copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetRenderPassStateScissor_private(IntPtr state, AxisBox2 value)
        {
            unsafe
            {
                GraphicsSystem_SetRenderPassStateScissor_private(state, (IntPtr)(&value));
            }
        }

        /// <summary>
        /// Projection is 0, View is 1 and World is 2. Only Projection and View have their own
        /// RenderPassState properties; World is set through SetTransform.
        /// </summary>
        public enum TransformState : int
        {
            Projection = 0,
            View = 1,
            World = 2
        }

        /// <summary>
        /// Writes the matrix for the chosen slot through ret.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_GetRenderPassStateTransform_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_GetRenderPassStateTransform_private(System.IntPtr state, GraphicsSystem.TransformState s, System.IntPtr ret);
        /// <summary>
        /// Reads the new matrix for the chosen slot from the address passed as m.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_SetRenderPassStateTransform_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_SetRenderPassStateTransform_private(System.IntPtr state, GraphicsSystem.TransformState s, System.IntPtr m);
        /// <summary>
        /// Passes the matrix by the address of its parameter copy, so the managed Matrix4 layout is
        /// what the native side receives.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetRenderPassStateTransform_private(IntPtr state, GraphicsSystem.TransformState s, Matrix4 m)
        {
            unsafe
            {
                GraphicsSystem_SetRenderPassStateTransform_private(state, s, (IntPtr)(&m));
            }
        }

        /// <summary>
        /// Sets all four channel flags in one call, each as a one-byte bool.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_SetRenderPassStateColorMask_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_SetRenderPassStateColorMask_private(System.IntPtr state, [MarshalAs(UnmanagedType.I1)] bool r, [MarshalAs(UnmanagedType.I1)] bool g, [MarshalAs(UnmanagedType.I1)] bool b, [MarshalAs(UnmanagedType.I1)] bool a);
        /// <summary>
        /// Forwards the four flags in r, g, b, a order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetRenderPassStateColorMask_private(IntPtr state, [MarshalAs(UnmanagedType.I1)] bool r, [MarshalAs(UnmanagedType.I1)] bool g, [MarshalAs(UnmanagedType.I1)] bool b, [MarshalAs(UnmanagedType.I1)] bool a)
        {
            GraphicsSystem_SetRenderPassStateColorMask_private(state, r, g, b, a);
        }

        /// <summary>
        /// A value type whose only field is a native pointer. Copying the struct copies the
        /// pointer, so every copy drives the same native state. The properties here only have
        /// setters, and each one forwards to a static call with the handle.
        /// </summary>
        public struct RenderPassState
        {
            /// <summary>
            /// IntPtr.Zero until Create runs or Handle is assigned, and again after Dispose on this
            /// copy.
            /// </summary>
            private System.IntPtr handle;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void Create()
            {
                // Overwrites any existing handle without destroying it, so calling Create twice on
                // one copy leaves the first native state unreferenced by this struct.
                this.handle = GraphicsSystem_CreateRenderPassState_private();
            }

            /// <summary>
            /// Lets engine code read the pointer or adopt an existing native state without calling
            /// Create.
            /// </summary>
            internal System.IntPtr Handle
            {
                get
                {
                    return this.handle;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    this.handle = value;
                }
            }

            /// <summary>
            /// Destroys the native state only if this copy holds a non-zero handle. It clears only
            /// this copy's field, so other copies still hold the old pointer.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void Dispose()
            {
                if (this.handle != IntPtr.Zero)
                    DestroyRenderPassState_private(this.handle);
                this.handle = IntPtr.Zero;
            }

            /// <summary>
            /// The string is marshalled to ANSI and freed again within the call; null passes
            /// IntPtr.Zero.
            /// </summary>
            public string MaterialTechniqueMap
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    SetRenderPassStateMaterialTechniqueMap_private(this.handle, value);
                }
            }

            /// <summary>
            /// Forwards the rectangle to the native state behind handle.
            /// </summary>
            public AxisBox2 Viewport
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    SetRenderPassStateViewport_private(this.handle, value);
                }
            }

            /// <summary>
            /// Sets the color that this pass's clear uses on the native state.
            /// </summary>
            public Color ClearColor
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    SetRenderPassStateClearColor_private(this.handle, value);
                }
            }

            /// <summary>
            /// Sets the depth value used when clearing, forwarded as it is.
            /// </summary>
            public float ClearDepth
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    SetRenderPassStateClearDepth_private(this.handle, value);
                }
            }

            /// <summary>
            /// Sets the stencil value used when clearing, forwarded as it is.
            /// </summary>
            public int ClearStencil
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    SetRenderPassStateClearStencil_private(this.handle, value);
                }
            }

            /// <summary>
            /// Forwards both near and far values in one call.
            /// </summary>
            public GraphicsSystem.DepthRange DepthRange
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    SetRenderPassStateDepthRange_private(this.handle, value);
                }
            }

            /// <summary>
            /// Turns the scissor test on or off for this state.
            /// </summary>
            public bool ScissorTestEnable
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    SetRenderPassStateScissorTestEnable_private(this.handle, value);
                }
            }

            /// <summary>
            /// Sets the scissor rectangle; the test itself is toggled separately through
            /// ScissorTestEnable.
            /// </summary>
            public AxisBox2 Scissor
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    SetRenderPassStateScissor_private(this.handle, value);
                }
            }

            /// <summary>
            /// Shortcut for SetTransform with TransformState.Projection.
            /// </summary>
            public Matrix4 ProjectionMatrix
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    SetRenderPassStateTransform_private(this.handle, GraphicsSystem.TransformState.Projection, value);
                }
            }

            /// <summary>
            /// Shortcut for SetTransform with TransformState.View.
            /// </summary>
            public Matrix4 ViewMatrix
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    SetRenderPassStateTransform_private(this.handle, GraphicsSystem.TransformState.View, value);
                }
            }

            /// <summary>
            /// General form covering all three slots, including World, which has no property of its
            /// own.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetTransform(GraphicsSystem.TransformState state, Matrix4 m)
            {
                SetRenderPassStateTransform_private(this.handle, state, m);
            }

            /// <summary>
            /// Forwards all four channel flags at once.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetColorMask(bool r, bool g, bool b, bool a)
            {
                SetRenderPassStateColorMask_private(this.handle, r, g, b, a);
            }
        }

        /// <summary>
        /// Takes self, a destination state and a target pointer.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_CopyCurrentRenderPassState_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_CopyCurrentRenderPassState_private(System.IntPtr self, System.IntPtr state, System.IntPtr currentTarget);
        /// <summary>
        /// Passes the destination state and target pointers through unchanged, together with self.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CopyCurrentRenderPassState_private(IntPtr state, IntPtr currentTarget)
        {
            GraphicsSystem_CopyCurrentRenderPassState_private(self, state, currentTarget);
        }

        /// <summary>
        /// Static: it copies between two state objects without any GraphicsSystem instance. Note
        /// the argument order, destination first.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_CopyRenderPassState_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_CopyRenderPassState_private(System.IntPtr dst, System.IntPtr src);
        /// <summary>
        /// Keeps the destination-then-source order of the native call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void CopyRenderPassState_private(IntPtr dst, IntPtr src)
        {
            GraphicsSystem_CopyRenderPassState_private(dst, src);
        }

        /// <summary>
        /// Unwraps both handles. Because the structs are copies, dst only needs to carry the handle
        /// of the state that should be overwritten.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CopyRenderPassState(GraphicsSystem.RenderPassState dst, GraphicsSystem.RenderPassState src)
        {
            CopyRenderPassState_private(dst.Handle, src.Handle);
        }

        /// <summary>
        /// Native entry point behind UnloadTechniqueMaps_private.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_UnloadTechniqueMaps_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_UnloadTechniqueMaps_private(System.IntPtr self);
        /// <summary>
        /// Forwards to the native side with only the self pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UnloadTechniqueMaps_private()
        {
            GraphicsSystem_UnloadTechniqueMaps_private(self);
        }

        /// <summary>
        /// Takes the text as a raw pointer plus an explicit length in an int.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_LoadTechniqueMapsFromText_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_LoadTechniqueMapsFromText_private(System.IntPtr self, System.IntPtr text, int len);
        /// <summary>
        /// Passes the pointer and length as given; the caller owns the memory and must keep it
        /// valid for the duration of the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void LoadTechniqueMapsFromText_private(IntPtr text, int len)
        {
            GraphicsSystem_LoadTechniqueMapsFromText_private(self, text, len);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Preserve]
        public GraphicsSystem()
        {
            // Runs first so the native object exists before the wrapper is published. If it
            // throws, Instance keeps whatever value it had before.
            ConstructNative();
            // Each new instance replaces the previous one here; the earlier instance is not
            // disposed by this assignment.
            GraphicsSystem.Instance = this;
        }

        /// <summary>
        /// The graphics system last made (the application makes one).
        /// </summary>
        public static GraphicsSystem Instance { get; private set; }

        /// <summary>
        /// Technique map modules loaded by TechniqueMapComponents, by file name.
        /// </summary>
        public Dictionary<string, TechniqueMapModule> GlobalTechniqueMap { get; } = new Dictionary<string, TechniqueMapModule>();

        /// <summary>
        /// A concurrent queue, so tweaks can be added from any thread while SetRenderTarget drains
        /// them on another.
        /// </summary>
        private readonly System.Collections.Concurrent.ConcurrentQueue<Func<GraphicsSystem.RenderPassState, GraphicsSystem.RenderPassState>> tweaks = new System.Collections.Concurrent.ConcurrentQueue<Func<GraphicsSystem.RenderPassState, GraphicsSystem.RenderPassState>>();

        /// <summary>
        /// Queues a change to the state of the next render pass that is set with a state; each
        /// tweak is applied once, in the order queued.
        /// </summary>
        public void EnqueueTweak(Func<GraphicsSystem.RenderPassState, GraphicsSystem.RenderPassState> tweak)
        {
            // Nothing is applied now. The function runs during the next SetRenderTarget call that
            // takes a RenderPassState.
            this.tweaks.Enqueue(tweak);
        }

        /// <summary>
        /// Returns a pointer to the name at the given index.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_GetTechniqueMapName_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern System.IntPtr GraphicsSystem_GetTechniqueMapName_private(System.IntPtr self, System.Int32 index);
        /// <summary>
        /// Looks up a name, passed as an ANSI pointer, and returns an index.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_GetTechniqueMapIndex_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern System.Int32 GraphicsSystem_GetTechniqueMapIndex_private(System.IntPtr self, System.IntPtr name);
        private System.Collections.Generic.Dictionary<System.String, GraphicsSystem.RefCountedTechMapModule> techniqueMapsModules;
        /// <summary>
        /// Pairs a module with a counter; outside code can only set the two values.
        /// </summary>
        private class RefCountedTechMapModule
        {
            public TechniqueMapModule Module { [MethodImpl(MethodImplOptions.NoInlining)]set{ module = value; }}
            public int RefCounter { [MethodImpl(MethodImplOptions.NoInlining)]set{ refCounter = value; }}
            private TechniqueMapModule module;
            private int refCounter;
            [MethodImpl(MethodImplOptions.NoInlining)]
            public RefCountedTechMapModule()
            {
            }
        }

        private bool techniqueMapsDirty;
        private TechniqueMapModule techniqueMapsModule;

        /// <summary>
        /// Passes the flag as a one-byte bool together with self.
        /// </summary>
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="GraphicsSystem_EnableParallelRendering")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GraphicsSystem_EnableParallelRendering(System.IntPtr self, [MarshalAs(UnmanagedType.I1)] bool value);
        /// <summary>
        /// Forwards the flag; the managed side keeps no copy of it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnableParallelRendering([MarshalAs(UnmanagedType.I1)] bool value)
        {
            GraphicsSystem_EnableParallelRendering(self, value);
        }

        /// <summary>
        /// Native initialisation happens here rather than in the constructor, so it runs when the
        /// system framework calls OnCreate, after construction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ISystem.OnCreate()
        {
            Init_private();
        }

        /// <summary>
        /// Holds the index set through CurrentMaterialTechniqueMap or resolved by
        /// CurrentTechniqueMap.
        /// </summary>
        private int currentMaterialTechniqueMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ISystem.OnUpdate(double dt)
        {
        }

        /// <summary>
        /// Custom accessors over the private onBeforeDestroy delegate, which ISystem.OnDestroy
        /// invokes.
        /// </summary>
        public event System.Action OnBeforeDestroy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]add{ onBeforeDestroy += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]remove{ onBeforeDestroy -= value; }
        }

        private System.Action onBeforeDestroy;

        /// <summary>
        /// Subscribers are notified before Dispose, so they can still use the native object. If
        /// autoDestroy is false, Dispose does nothing and the native object survives OnDestroy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ISystem.OnDestroy()
        {
            onBeforeDestroy?.Invoke();
            Dispose();
        }

        /// <summary>
        /// Stores the raw index as given, without any check against the native table.
        /// </summary>
        public int CurrentMaterialTechniqueMap { [MethodImpl(MethodImplOptions.NoInlining)]set{ currentMaterialTechniqueMap = value; }}
        /// <summary>
        /// Resolves a technique map name to an index on the native side and stores it through
        /// CurrentMaterialTechniqueMap.
        /// </summary>
        public string CurrentTechniqueMap
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A null name is passed as IntPtr.Zero; otherwise a temporary ANSI copy is made.
                IntPtr name = value == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(value);
                try
                {
                    // Whatever index the native lookup returns is stored as it is, including any
                    // value it uses for a name it does not know.
                    CurrentMaterialTechniqueMap = GraphicsSystem_GetTechniqueMapIndex_private(self, name);
                }
                finally
                {
                    // Frees the temporary copy even if the lookup throws.
                    if (name != IntPtr.Zero) Marshal.FreeHGlobal(name);
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveTechniqueMapModule(string fileName)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateTechniqueMapsModule()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadTechniquesMaps(string text)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshTechniqueMaps()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadTechniqueMapEntry(System.Collections.Generic.KeyValuePair<string, GraphicsSystem.RefCountedTechMapModule> e)
        {
        }

        /// <summary>
        /// Setter-only property that stores the module in the private techniqueMapsModule field.
        /// </summary>
        public TechniqueMapModule TechniqueMapsModule { [MethodImpl(MethodImplOptions.NoInlining)]set{ techniqueMapsModule = value; }}
    }
}
