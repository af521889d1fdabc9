/*
 * Wraps a native bitmap object that can be sized or loaded, drawn into, queried and saved. Unlike
 * the other wrappers, the public constructor creates the native object itself and takes ownership
 * of it. The setup, drawing and query members each forward self to a static native entry point.
 * Drawing helpers that take geometry build a RenderNativeData, fill in an identity matrix or a
 * default colour transform wherever the caller passes null, and hand it to the native side by
 * reference. String, colour and vector arguments become native pointers that live only for the
 * duration of one call.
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
    public class NativeBitmapData : IDisposable, INativeReference
    {
        
        /// <summary>
        /// Set by the constructor to the newly built native object and cleared by CloseHandle.
        /// After that, the members keep forwarding it, now zero, to their native calls.
        /// </summary>
        [TemplateIgnoreAttribute(true)]
        
        private nint self;
        
        [TemplateIgnoreAttribute(true)]
        nint INativeReference.Self
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return self; }
        }
        
        /// <summary>
        /// Both accessors are empty, so added handlers are dropped and nothing is raised on
        /// disposal, unlike the other wrappers.
        /// </summary>
        protected event Action Disposing
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            add{ }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            remove{ }
        }
        
        private Action dgq;
        
        /// <summary>
        /// True for every instance built by the public constructor; when it is false, Dispose does
        /// nothing at all.
        /// </summary>
        private bool autoDestroy;
        
        /// <summary>
        /// Set only by CloseHandle, and only when it actually destroys a non-zero pointer.
        /// </summary>
        private bool disposed;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(nint _self, bool autoDestroy=true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }
        
        /// <summary>
        /// Called only from CloseHandle.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_Destruct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_Destruct(nint self);
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_Construct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr NativeBitmapData_Construct();
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_Init", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_Init(nint self, Int32 width, Int32 height, [MarshalAs(UnmanagedType.U1)] Boolean transparent);
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_Init0", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_Init0(nint self, Int32 width, Int32 height, [MarshalAs(UnmanagedType.U1)] Boolean transparent, BitmapDataWrapMode wrapMode);
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_InitFromFile", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        [return : MarshalAs(UnmanagedType.U1)]
        static extern Boolean NativeBitmapData_InitFromFile(nint self, IntPtr path);
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_InitFromTexture", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        [return : MarshalAs(UnmanagedType.U1)]
        static extern Boolean NativeBitmapData_InitFromTexture(nint self, IntPtr glitchTexture);
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_GetPath", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr NativeBitmapData_GetPath(nint self);
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_GetWidth", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern Int32 NativeBitmapData_GetWidth(nint self);
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_GetHeight", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern Int32 NativeBitmapData_GetHeight(nint self);
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_GetTextureHandle", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr NativeBitmapData_GetTextureHandle(nint self);
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_GetBitmapInfoHandle", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr NativeBitmapData_GetBitmapInfoHandle(nint self);
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_BeginBufferedRender", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_BeginBufferedRender(nint self);
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_EndBufferedRender", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_EndBufferedRender(nint self);
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_RenderList", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_RenderList(nint self, IntPtr renderHandler);
        
        /// <summary>
        /// The guard here is on self, not on disposed, and autoDestroy is not consulted. A derived
        /// class that calls Dispose2 directly therefore destroys the object even when the wrapper
        /// does not own it. A zero pointer makes the whole method a no-op.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            if (self != IntPtr.Zero)
            {
                disposed = true;
                NativeBitmapData_Destruct(self);
                self = IntPtr.Zero;
            }
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
        }
        
        /// <summary>
        /// Both guards must pass. An already disposed or non-owning wrapper skips Dispose2 and
        /// SuppressFinalize entirely.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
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
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
        }
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_Clear", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_Clear(nint self);
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_FillRect", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_FillRect(nint self, Single x, Single y, Single w, Single h, IntPtr color);
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_SetRegion", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_SetRegion(nint self, IntPtr uvMin, IntPtr uvMax);
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_SetDisplaySize", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_SetDisplaySize(nint self, Int32 width, Int32 height);
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_GetRenderHandlerBuffered", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr NativeBitmapData_GetRenderHandlerBuffered(nint self);
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_Save", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_Save(nint self, IntPtr filename);
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_GetCanUseTextureAtlas", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        [return : MarshalAs(UnmanagedType.U1)]
        static extern Boolean NativeBitmapData_GetCanUseTextureAtlas(nint self);
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_SetCanUseTextureAtlas", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_SetCanUseTextureAtlas(nint self, [MarshalAs(UnmanagedType.U1)] Boolean use);
        
        /// <summary>
        /// Sets the size and transparency of the native object that was already constructed. The
        /// internal overload below adds a wrap mode and goes to a separate native entry point.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Init(Int32 width, Int32 height, [MarshalAs(UnmanagedType.U1)] Boolean transparent)
        {
            NativeBitmapData_Init(self, width, height, transparent);
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void Init(Int32 width, Int32 height, [MarshalAs(UnmanagedType.U1)] Boolean transparent, BitmapDataWrapMode wrapMode)
        {
            NativeBitmapData_Init0(self, width, height, transparent, wrapMode);
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void BeginBufferedRender()
        {
            NativeBitmapData_BeginBufferedRender(self);
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void EndBufferedRender()
        {
            NativeBitmapData_EndBufferedRender(self);
        }
        
        /// <summary>
        /// The handler pointer is passed through untouched; nothing in this class releases it.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void RenderList(IntPtr renderHandler)
        {
            NativeBitmapData_RenderList(self, renderHandler);
        }
        
        /// <summary>
        /// Render and RenderAlphaMask are the entry points that Display and DisplayAlphaMask go
        /// through.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Render(IntPtr renderHandler, RenderNativeData data)
        {
            NativeBitmapData_Render(self, renderHandler, ref data);
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void RenderAlphaMask(IntPtr renderHandler, RenderNativeData data, RenderNativeData maskData, IntPtr maskBitmapData)
        {
            NativeBitmapData_RenderAlphaMask(self, renderHandler, ref data, ref maskData, maskBitmapData);
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            NativeBitmapData_Clear(self);
        }
        
        /// <summary>
        /// &amp;color is the address of this method's own copy of the parameter. The pointer is
        /// valid only until the native call returns, and the native side must not keep it.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void FillRect(float x, float y, float w, float h, Ixtarex.Engine.Color32 color)
        {
            unsafe
            {
                NativeBitmapData_FillRect(self, x, y, w, h, (IntPtr)(&color));
            }
        }
        
        /// <summary>
        /// Same rule as FillRect: both UV pointers refer to this method's parameters and are valid
        /// only during the call.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetRegion(Ixtarex.Engine.Vector2 uvMin, Ixtarex.Engine.Vector2 uvMax)
        {
            unsafe
            {
                NativeBitmapData_SetRegion(self, (IntPtr)(&uvMin), (IntPtr)(&uvMax));
            }
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetDisplaySize(Int32 width, Int32 height)
        {
            NativeBitmapData_SetDisplaySize(self, width, height);
        }
        
        /// <summary>
        /// The converted file name is released in finally, so the native buffer is freed even if
        /// the native save throws.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Save(string filename)
        {
            IntPtr name = StringMarshaler.Instance.ConvertManagedToNative(filename);
            try
            {
                NativeBitmapData_Save(self, name);
            }
            finally
            {
                StringMarshaler.Instance.CleanUpNativeData(name);
            }
        }
        
        /// <summary>
        /// Write-only on this side; each assignment goes straight to the native setter.
        /// </summary>
        public Boolean CanUseTextureAtlas
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { NativeBitmapData_SetCanUseTextureAtlas(self, value); }
        }
        
        /// <summary>
        /// Creates the native object and claims ownership through InitSelf's default autoDestroy of
        /// true, so Dispose will destroy it.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public NativeBitmapData()
        {
            InitSelf(NativeBitmapData_Construct());
        }

        [DllImport("__Internal", EntryPoint = "NativeBitmapData_Render", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_Render(nint self, IntPtr renderHandler, ref RenderNativeData data);

        [DllImport("__Internal", EntryPoint = "NativeBitmapData_RenderAlphaMask", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_RenderAlphaMask(nint self, IntPtr renderHandler, ref RenderNativeData data, ref RenderNativeData maskData, IntPtr maskBitmapData);

        /// <summary>
        /// CopyPixels and Draw, like Render and RenderAlphaMask, receive the render description by
        /// reference rather than by value.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_CopyPixels", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_CopyPixels(nint self, IntPtr renderHandler, ref RenderNativeData data);

        [DllImport("__Internal", EntryPoint = "NativeBitmapData_Draw", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_Draw(nint self, nint source, ref RenderNativeData data);

        [DllImport("__Internal", EntryPoint = "NativeBitmapData_SetPixel", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_SetPixel(nint self, Single x, Single y, IntPtr color);

        [DllImport("__Internal", EntryPoint = "NativeBitmapData_Scroll", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_Scroll(nint self, Int32 x, Int32 y);

        [DllImport("__Internal", EntryPoint = "NativeBitmapData_GetDisplayXOff", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern Single NativeBitmapData_GetDisplayXOff(nint self);

        [DllImport("__Internal", EntryPoint = "NativeBitmapData_GetDisplayYOff", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern Single NativeBitmapData_GetDisplayYOff(nint self);

        /// <summary>
        /// Copies the native path into a new managed string on every read; a zero pointer from the
        /// native side yields null.
        /// </summary>
        public string Path { get { return Marshal.PtrToStringUTF8(NativeBitmapData_GetPath(self)); } }

        /// <summary>
        /// Like the other getters here, this reads from the native object on every access; nothing
        /// is cached on the managed side.
        /// </summary>
        public IntPtr TextureHandle { get { return NativeBitmapData_GetTextureHandle(self); } }

        public IntPtr BitmapInfoHandle { get { return NativeBitmapData_GetBitmapInfoHandle(self); } }

        /// <summary>
        /// Where the image is drawn from its display object's origin, in bitmap units.
        /// </summary>
        public float DisplayXOff { get { return NativeBitmapData_GetDisplayXOff(self); } }

        public float DisplayYOff { get { return NativeBitmapData_GetDisplayYOff(self); } }

        /// <summary>
        /// Draws what the render handler holds, placed where its display object was last shown,
        /// into this bitmap.
        /// </summary>
        internal void CopyPixels(IntPtr renderHandler, UI.Flash.Geom.Matrix? matrix, UI.Flash.Geom.ColorTransform? colorTransform, UI.Flash.Display.DisplayParams? display)
        {
            // A null display becomes default DisplayParams. Whatever the constructor derives for
            // Matrix and ColorTransform is then replaced by the next two lines, with identity and
            // default standing in for null arguments.
            var data = new RenderNativeData(display ?? default);
            data.Matrix = matrix ?? UI.Flash.Geom.Matrix.Identity;
            data.ColorTransform = colorTransform ?? UI.Flash.Geom.ColorTransform.Default;
            NativeBitmapData_CopyPixels(self, renderHandler, ref data);
        }

        /// <summary>
        /// Draws another bitmap into this one. The blend mode is the renderer's state, set apart
        /// (FlashEngine.SetBlendMode).
        /// </summary>
        internal void Draw(NativeBitmapData source, UI.Flash.Geom.Matrix? matrix, UI.Flash.Geom.ColorTransform? colorTransform, BlendMode blendMode)
        {
            // Only Matrix and ColorTransform are set, so every other RenderNativeData field keeps
            // its default. A null source throws NullReferenceException when its self is read, and
            // a disposed source passes a zero pointer.
            var data = new RenderNativeData { Matrix = matrix ?? UI.Flash.Geom.Matrix.Identity, ColorTransform = colorTransform ?? UI.Flash.Geom.ColorTransform.Default };
            NativeBitmapData_Draw(self, source.self, ref data);
        }

        /// <summary>
        /// Same pointer rule as FillRect: the address of the colour is valid only during the native
        /// call.
        /// </summary>
        public void SetPixel(float x, float y, Ixtarex.Engine.Color32 color)
        {
            unsafe
            {
                NativeBitmapData_SetPixel(self, x, y, (IntPtr)(&color));
            }
        }

        public void Scroll(int x, int y)
        {
            NativeBitmapData_Scroll(self, x, y);
        }

        /// <summary>
        /// Draws the bitmap with the display parameters, its matrix scaled by scaleX and scaleY.
        /// </summary>
        internal void Display(IntPtr renderHandler, UI.Flash.Display.DisplayParams displayParams, float scaleX, float scaleY)
        {
            // Only the M11 and M22 entries are scaled; the other matrix entries stay as
            // DisplayParams gave them. For example, an M11 of 2 with a scaleX of 0.5 becomes 1
            // before Render is called.
            var data = new RenderNativeData(displayParams);
            data.Matrix.M11 *= scaleX;
            data.Matrix.M22 *= scaleY;
            Render(renderHandler, data);
        }

        internal void DisplayAlphaMask(IntPtr renderHandler, UI.Flash.Display.DisplayParams displayParams, NativeBitmapData mask, IntPtr maskBitmapInfo, UI.Flash.Geom.Matrix maskWorldMatrix)
        {
            // The mask gets its world matrix and a default colour transform. The native call
            // identifies the mask bitmap by maskBitmapInfo.
            var maskData = new RenderNativeData { Matrix = maskWorldMatrix, ColorTransform = UI.Flash.Geom.ColorTransform.Default };
            RenderAlphaMask(renderHandler, new RenderNativeData(displayParams), maskData, maskBitmapInfo);
        }

        /// <summary>
        /// Reads the image file at the path into this bitmap; false when it can't be read.
        /// </summary>
        public bool InitFromFile(string path)
        {
            // As in Save, the converted path is freed in finally. The native result is computed
            // before cleanup runs and is returned only after it.
            IntPtr name = StringMarshaler.Instance.ConvertManagedToNative(path);
            try
            {
                return NativeBitmapData_InitFromFile(self, name);
            }
            finally
            {
                StringMarshaler.Instance.CleanUpNativeData(name);
            }
        }

        public int Width { get { return NativeBitmapData_GetWidth(self); } }

        public int Height { get { return NativeBitmapData_GetHeight(self); } }
    }
}
