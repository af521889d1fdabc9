/*
 * Drives a native vector drawing object through a pen-and-fill style API and records, on the
 * managed side, the box around what is drawn. The constructor creates the native object at once
 * and owns it, and each drawing call forwards to it through the handle. DrawRect, moveTo, lineTo
 * and clear also update pen and the bounds fields through Include. Rendering passes the handle
 * with a render handler and per-frame data built from display parameters. Dispose destroys the
 * native object once, and only when it is owned.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    public class NativeGraphics : IDisposable, INativeReference
    {
        /// <summary>
        /// Passed to native code as its underlying int, so Linear is 0 and Radial is 1; reordering
        /// the members changes what the native side receives.
        /// </summary>
        public enum GradientType
        {
            Linear,
            Radial,
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeGraphics_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr NativeGraphics_Construct();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeGraphics_beginFill(IntPtr self, IntPtr color);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeGraphics_beginBitmapFill(IntPtr self, IntPtr bitmapInfo, IntPtr matrix4, [MarshalAs(UnmanagedType.U1)] bool repeat);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeGraphics_beginGradientFill(IntPtr self, GradientType type, IntPtr colors, IntPtr ratios, int colorCount, IntPtr matrix4);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeGraphics_endFill(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeGraphics_lineStyle(IntPtr self, IntPtr color, float thickness);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeGraphics_moveTo(IntPtr self, float x, float y);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeGraphics_lineTo(IntPtr self, float x, float y);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeGraphics_clear(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeGraphics_enableAntiAliasing(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool enable);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool NativeGraphics_isEnabledAntiAliasing(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool NativeGraphics_hitTest(IntPtr self, float x, float y);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeGraphics_drawRect(IntPtr self, float x, float y, float width, float height);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeGraphics_Render(IntPtr self, IntPtr renderHandler, ref RenderNativeData data);

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get => self; }

        [TemplateIgnore(true)]
        private IntPtr self;

        private Action disposingHandlers;

        protected event Action Disposing { [MethodImpl(MethodImplOptions.NoInlining)] add { } [MethodImpl(MethodImplOptions.NoInlining)] remove { } }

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
            // Unlike the ownership test in Dispose, this check looks only at the handle; zeroing
            // the handle afterwards makes a repeat call do nothing.
            if (self != IntPtr.Zero)
            {
                disposed = true;
                NativeGraphics_Destruct(self);
                self = IntPtr.Zero;
            }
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
            // A borrowed handle (autoDestroy false) makes Dispose do nothing at all: the handle is
            // neither destroyed nor cleared, and GC.SuppressFinalize is not called.
            if (!disposed && autoDestroy)
            {
                Dispose2(true);
                GC.SuppressFinalize(this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            CloseHandle();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Render(IntPtr renderHandler, RenderNativeData data)
        {
            // data is a by-value copy, so passing it by ref gives native code a pointer to this
            // call's own copy; changes made there do not reach the caller.
            NativeGraphics_Render(self, renderHandler, ref data);
        }

        internal void DoDisplay(IntPtr renderHandler, UI.Flash.Display.DisplayParams displayParams)
        {
            // Converts the display parameters to the native render data and renders through the
            // same path as Render.
            Render(renderHandler, new RenderNativeData(displayParams));
        }

        /// <summary>
        /// The corners of what has been drawn since the last clear, in the drawing's own space; a
        /// move of the pen draws nothing.
        /// </summary>
        public Vector2 boundsMin;
        public Vector2 boundsMax;
        /// <summary>
        /// False until the first point is included after construction or clear; while it is false,
        /// the bounds fields hold no drawn point.
        /// </summary>
        private bool hasBounds;
        /// <summary>
        /// End point of the last moveTo or lineTo. It starts at the origin, so a lineTo with no
        /// moveTo before it includes (0, 0) in the bounds.
        /// </summary>
        private Vector2 pen;

        private void Include(float x, float y)
        {
            // The first point sets both corners, so the box never wrongly includes the origin it
            // was reset to.
            if (!hasBounds)
            {
                boundsMin = boundsMax = new Vector2(x, y);
                hasBounds = true;
                return;
            }
            // Each axis grows on its own; for example, box (0, 0)-(4, 4) with point (6, -2)
            // becomes (0, -2)-(6, 4).
            boundsMin = new Vector2(Math.Min(boundsMin.x, x), Math.Min(boundsMin.y, y));
            boundsMax = new Vector2(Math.Max(boundsMax.x, x), Math.Max(boundsMax.y, y));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawRect(float x, float y, float width, float height)
        {
            // Both opposite corners are included, so a negative size still works: DrawRect(10, 20,
            // 30, -5) includes (10, 20) and (40, 15), giving min (10, 15) and max (40, 20).
            Include(x, y);
            Include(x + width, y + height);
            NativeGraphics_drawRect(self, x, y, width, height);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool hitTest(float x, float y)
        {
            // The native object does the test; the managed bounds are not consulted.
            return NativeGraphics_hitTest(self, x, y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void beginFill(Color32 color)
        {
            unsafe
            {
                // The pointer refers to the parameter's copy on this call's stack and is valid
                // only while the native call runs.
                NativeGraphics_beginFill(self, (IntPtr)(&color));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void beginBitmapFill(IntPtr bitmapInfo, IntPtr matrix4, [MarshalAs(UnmanagedType.U1)] bool repeat)
        {
            NativeGraphics_beginBitmapFill(self, bitmapInfo, matrix4, repeat);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void beginGradientFill(GradientType type, IntPtr colors, IntPtr ratios, int colorCount, IntPtr matrix4)
        {
            NativeGraphics_beginGradientFill(self, type, colors, ratios, colorCount, matrix4);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void endFill()
        {
            NativeGraphics_endFill(self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void lineStyle(Color32 color, float thickness)
        {
            unsafe
            {
                NativeGraphics_lineStyle(self, (IntPtr)(&color), thickness);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void moveTo(float x, float y)
        {
            // The bounds stay unchanged here; the point counts only once a lineTo starts from it.
            pen = new Vector2(x, y);
            NativeGraphics_moveTo(self, x, y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void lineTo(float x, float y)
        {
            // Including the start as well as the end gives the full segment: moveTo(0, 0) then
            // lineTo(5, -3) yields min (0, -3) and max (5, 0).
            Include(pen.x, pen.y);
            Include(x, y);
            pen = new Vector2(x, y);
            NativeGraphics_lineTo(self, x, y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void clear()
        {
            // Resetting hasBounds lets the next Include start a fresh box, and the pen goes back
            // to the origin.
            hasBounds = false;
            boundsMin = boundsMax = pen = Vector2.Zero;
            NativeGraphics_clear(self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void enableAntiAliasing([MarshalAs(UnmanagedType.U1)] bool enable)
        {
            NativeGraphics_enableAntiAliasing(self, enable);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NativeGraphics()
        {
            // autoDestroy defaults to true, so this object owns the native object it creates and
            // Dispose destroys it.
            InitSelf(NativeGraphics_Construct());
        }
    }
}
