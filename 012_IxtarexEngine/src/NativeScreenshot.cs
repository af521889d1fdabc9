/*
 * Wraps a native screen capturer that calls back into managed code to draw the frame it captures.
 * One shared instance is made when the type is initialized, and it is given a static callback
 * delegate that draws the main view. Take runs the native capture and then raises
 * OnScreenshotTaken. The size, dimensions, stride, pixel pointer and pixel format are each read
 * from the native object on every access. Disposal runs the Disposing handlers first, then the
 * native destroy when owned, then zeroes the handle.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using glitch.video;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    public class NativeScreenshot : IDisposable, INativeReference
    {
        /// <summary>
        /// The return value crosses to native code as a single byte rather than as a four-byte
        /// Win32 BOOL.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public delegate bool OnRenderForScreenshot();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeScreenshot_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr NativeScreenshot_Construct(OnRenderForScreenshot renderForScreenshotCallback);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeScreenshot_Take(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeScreenshot_GetSize(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeScreenshot_GetWidth(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeScreenshot_GetHeight(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeScreenshot_GetStride(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr NativeScreenshot_GetData(IntPtr self);

        /// <summary>
        /// The pixel format comes back as the E_PIXEL_FORMAT enum, marshalled as its underlying
        /// integer.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern E_PIXEL_FORMAT NativeScreenshot_GetPixelFormat(IntPtr self);

        /// <summary>
        /// Zero until the constructor's native call returns, and again after disposal.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get => self; }

        [TemplateIgnore(true)]
        private IntPtr self;

        private Action disposingHandlers;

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
            if (disposed)
                return;
            // Handlers run while the handle is still valid; the disposed flag set next makes later
            // calls return at once.
            disposingHandlers?.Invoke();
            disposed = true;
            if (autoDestroy && self != IntPtr.Zero)
                NativeScreenshot_Destruct(self);
            self = IntPtr.Zero;
        }

        /// <summary>
        /// Because this field is static, the one delegate is shared by every NativeScreenshot
        /// instance. It is set before the shared instance below is made.
        /// </summary>
        private static OnRenderForScreenshot OnRenderForScreenshotDelegate = RenderForScreenshot;

        /// <summary>
        /// The native core asks for the frame it captures: the main view is drawn, without its debug
        /// and editor-only drawing and without swapping; false when there is no view to draw.
        /// </summary>
        [Manhattan.MonoPInvokeCallback(typeof(OnRenderForScreenshot))]
        private static bool RenderForScreenshot()
        {
            if (MainView.View == null)
                return false;
            MainView.RenderInternal(false, false);
            return true;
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
            // CloseHandle inside Dispose2 is guarded by the disposed flag, so repeat calls do
            // nothing further.
            Dispose2(true);
            GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            CloseHandle();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative(OnRenderForScreenshot renderForScreenshotCallback)
        {
            // This method is virtual and called from the constructor, so an override runs before
            // any derived constructor body and cannot rely on fields that body sets.
            InitSelf(NativeScreenshot_Construct(renderForScreenshotCallback));
        }

        /// <summary>
        /// The shared capturer that the automation's screenshots read.
        /// </summary>
        internal static readonly NativeScreenshot instance = new NativeScreenshot();

        /// <summary>
        /// Raised once a capture is taken, when its pixels can be read.
        /// </summary>
        public event Action<NativeScreenshot> OnScreenshotTaken;

        /// <summary>
        /// Captures the screen now; the pixels and their layout are read from this object after.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Take()
        {
            // Handlers receive this object rather than copied pixels, so they read the capture
            // through the properties below.
            NativeScreenshot_Take(self);
            OnScreenshotTaken?.Invoke(this);
        }

        /// <summary>
        /// Each property calls into the native object on every read; none is cached, so the values
        /// follow the latest capture.
        /// </summary>
        public int Size { [MethodImpl(MethodImplOptions.NoInlining)] get { return NativeScreenshot_GetSize(self); } }

        public int Width { [MethodImpl(MethodImplOptions.NoInlining)] get { return NativeScreenshot_GetWidth(self); } }

        public int Height { [MethodImpl(MethodImplOptions.NoInlining)] get { return NativeScreenshot_GetHeight(self); } }

        public int Stride { [MethodImpl(MethodImplOptions.NoInlining)] get { return NativeScreenshot_GetStride(self); } }

        /// <summary>
        /// The pointer comes from the native object; no managed copy of the pixels is made here.
        /// </summary>
        public IntPtr Data { [MethodImpl(MethodImplOptions.NoInlining)] get { return NativeScreenshot_GetData(self); } }

        public E_PIXEL_FORMAT PixelFormat { [MethodImpl(MethodImplOptions.NoInlining)] get { return NativeScreenshot_GetPixelFormat(self); } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NativeScreenshot()
        {
            // The static delegate is passed rather than a new one, so the function pointer held by
            // native code refers to a delegate that the static field keeps reachable.
            ConstructNative(OnRenderForScreenshotDelegate);
        }

        /// <summary>
        /// Even when empty, an explicit static constructor makes the static fields, including the
        /// shared instance, initialize on first use of the type instead of at a time the runtime
        /// chooses.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static NativeScreenshot()
        {
        }
    }
}
