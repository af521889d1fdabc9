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
    /// <summary>
    /// A bitmap held in native memory. Each instance extern passes self so the native side knows
    /// which bitmap to act on.
    /// </summary>
    public class NativeBitmapData : IDisposable, INativeReference
    {
        
        [TemplateIgnoreAttribute(true)]
        
        private nint self;
        
        [TemplateIgnoreAttribute(true)]
        nint INativeReference.Self
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get;
        }
        
        protected event Action Disposing
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            add{ }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            remove{ }
        }
        
        private Action dgq;
        
        private bool autoDestroy;
        
        private bool disposed;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(nint _self, bool autoDestroy=true)
        {
        }
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_Destruct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_Destruct(nint self);
        
        /// <summary>
        /// Takes no self: the native object is created here. The returned address becomes self,
        /// which every other bitmap call then needs.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_Construct", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr NativeBitmapData_Construct();
        
        /// <summary>
        /// Flat native exports need distinct names, so the wrapMode variant is a separate entry
        /// point, Init0.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_Init", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_Init(nint self, Int32 width, Int32 height, [MarshalAs(UnmanagedType.U1)] Boolean transparent);
        
        /// <summary>
        /// The enum crosses as its underlying integer type. BitmapDataWrapMode must therefore keep
        /// the same size and values as the native parameter.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_Init0", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_Init0(nint self, Int32 width, Int32 height, [MarshalAs(UnmanagedType.U1)] Boolean transparent, BitmapDataWrapMode wrapMode);
        
        /// <summary>
        /// Success comes back as a one-byte bool rather than an exception, so the result must be
        /// checked. path is a raw address: the string must already be in native memory, in the
        /// encoding the native side reads, and stay there until the call returns.
        /// </summary>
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
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
        }
        
        /// <summary>
        /// Virtual, so a subclass can change how the native object is obtained.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
        }
        
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_Clear", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_Clear(nint self);
        
        /// <summary>
        /// The colour is passed by address, so the Color32 must sit in memory that stays valid for
        /// the call. Coordinates are floats and may be fractional.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "NativeBitmapData_FillRect", CallingConvention = CallingConvention.Cdecl)]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NativeBitmapData_FillRect(nint self, Single x, Single y, Single w, Single h, IntPtr color);
        
        /// <summary>
        /// Both UV corners are passed by address, with the same lifetime rule as the FillRect
        /// colour.
        /// </summary>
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
        /// MarshalAs on this managed parameter has no effect on ordinary managed calls. The
        /// one-byte conversion that reaches native code is the one declared on
        /// NativeBitmapData_Init.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Init(Int32 width, Int32 height, [MarshalAs(UnmanagedType.U1)] Boolean transparent)
        {
        }
        
        /// <summary>
        /// Internal, so only this assembly can choose a wrap mode. Callers outside it can only use
        /// the three-argument form.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal void Init(Int32 width, Int32 height, [MarshalAs(UnmanagedType.U1)] Boolean transparent, BitmapDataWrapMode wrapMode)
        {
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void BeginBufferedRender()
        {
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void EndBufferedRender()
        {
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void RenderList(IntPtr renderHandler)
        {
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Render(IntPtr renderHandler, RenderNativeData data)
        {
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void RenderAlphaMask(IntPtr renderHandler, RenderNativeData data, RenderNativeData maskData, IntPtr maskBitmapData)
        {
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Clear()
        {
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void FillRect(float x, float y, float w, float h, Ixtarex.Engine.Color32 color)
        {
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetRegion(Ixtarex.Engine.Vector2 uvMin, Ixtarex.Engine.Vector2 uvMax)
        {
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetDisplaySize(Int32 width, Int32 height)
        {
        }
        
        /// <summary>
        /// Takes a managed string, while NativeBitmapData_Save wants an address. The name has to be
        /// copied into native memory for the call, and that copy freed afterwards.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Save(string filename)
        {
        }
        
        public Boolean CanUseTextureAtlas
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set{}
        }
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public NativeBitmapData()
        {
        }
        
    }
}
