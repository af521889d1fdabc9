/*
 * Describes the render state a material draws with as plain value structs, and wraps a native
 * per-material data object. BlendMode and StencilMode only store what their write-only setters
 * receive, and MaterialStates bundles one of each with cull, depth and polygon settings. The
 * static constructors build the named presets through those same setters. MaterialUserData holds a
 * native pointer and forwards SortByMaterial to it; whether Dispose destructs that pointer depends
 * on the autoDestroy flag recorded by InitSelf.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.Graphics;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Blend factors and function for one draw; a field that is never set keeps its zero value, so
    /// a fresh BlendMode is disabled and uses the zero members of Blend and BlendFunction.
    /// </summary>
    public struct BlendMode
	{
        internal bool enabled;
        internal Blend sourceBlend;
        internal Blend destBlend;
        internal BlendFunction function;

		/// <summary>
		/// Every property here has a setter only, so the stored values can be read only through the
		/// internal fields, from inside this assembly.
		/// </summary>
		public bool Enabled
		{
			 [MethodImpl(MethodImplOptions.NoInlining)]
			 set
			 {
			 	enabled = value;
			 }
		} 

		public Blend SourceBlend
		{
			 [MethodImpl(MethodImplOptions.NoInlining)]
			 set
			 {
			 	sourceBlend = value;
			 }
		}
        
		public Blend DestBlend
		{
			 [MethodImpl(MethodImplOptions.NoInlining)]
			 set
			 {
			 	destBlend = value;
			 }
		} 

		public BlendFunction Function
		{
			 [MethodImpl(MethodImplOptions.NoInlining)]
			 set
			 {
			 	function = value;
			 }
		}
		
				
		#region Default constants
        public static readonly BlendMode Opaque;
		
        public static readonly BlendMode Alpha;
		
        public static readonly BlendMode Additive;
		
        public static readonly BlendMode Premultiplied;
		
        public static readonly BlendMode Screen;

        public static readonly BlendMode Subtract;
		#endregion Default constants

        /// <summary>
        /// Each preset is built with an object initializer, so a property it does not name keeps
        /// its zero value: Opaque leaves Enabled false, and only Subtract sets Function while the
        /// rest keep the zero BlendFunction. Under an adding function, a source alpha of 0.25 in
        /// Alpha weights the new colour by 0.25 and the existing one by 0.75, while Additive adds
        /// 0.25 of the new colour on top of the full existing one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static BlendMode()
        {
            Opaque = new BlendMode { SourceBlend = Blend.One, DestBlend = Blend.Zero };
            Alpha = new BlendMode { Enabled = true, SourceBlend = Blend.SourceAlpha, DestBlend = Blend.InverseSourceAlpha };
            Additive = new BlendMode { Enabled = true, SourceBlend = Blend.SourceAlpha, DestBlend = Blend.One };
            Premultiplied = new BlendMode { Enabled = true, SourceBlend = Blend.One, DestBlend = Blend.InverseSourceAlpha };
            Screen = new BlendMode { Enabled = true, SourceBlend = Blend.One, DestBlend = Blend.InverseSourceColor };
            Subtract = new BlendMode { Enabled = true, SourceBlend = Blend.SourceAlpha, DestBlend = Blend.One, Function = BlendFunction.ReverseSubtract };
        }
    } // BlendMode

    /// <summary>
    /// Stencil test settings stored field by field; it is marked for fast access and implements
    /// IFastAccess explicitly, so SetFastValue is reached only through that interface.
    /// </summary>
    [FastAccess]
    public struct StencilMode : IFastAccess
	{
        internal bool enabled;
        internal CompareFunction testFunction;
        /// <summary>
        /// TestMask and WriteMask take any 32-bit value; nothing here checks or clamps them.
        /// </summary>
        internal uint testMask;
        internal uint writeMask;
        internal uint value;
        internal StencilOperation testFailOperation;
        internal StencilOperation depthFailOperation;
        internal StencilOperation depthPassOperation;

		public bool Enabled
		{
			 [MethodImpl(MethodImplOptions.NoInlining)]
			 set
			 {
			 	enabled = value;
			 }
		} 

		public CompareFunction TestFunction
		{
			 [MethodImpl(MethodImplOptions.NoInlining)]
			 set
			 {
			 	testFunction = value;
			 }
		}
        
		public uint TestMask
		{
			 [MethodImpl(MethodImplOptions.NoInlining)]
			 set
			 {
			 	testMask = value;
			 }
		} 

		public uint WriteMask
		{
			 [MethodImpl(MethodImplOptions.NoInlining)]
			 set
			 {
			 	writeMask = value;
			 }
		} 

		public uint Value
		{
			 [MethodImpl(MethodImplOptions.NoInlining)]
			 set
			 {
			 	this.value = value;
			 }
		} 

		public StencilOperation TestFailOperation
		{
			 [MethodImpl(MethodImplOptions.NoInlining)]
			 set
			 {
			 	testFailOperation = value;
			 }
		}
        
		public StencilOperation DepthFailOperation
		{
			 [MethodImpl(MethodImplOptions.NoInlining)]
			 set
			 {
			 	depthFailOperation = value;
			 }
		} 

		public StencilOperation DepthPassOperation
		{
			 [MethodImpl(MethodImplOptions.NoInlining)]
			 set
			 {
			 	depthPassOperation = value;
			 }
		}
        
        #region Default constants
        /// <summary>
        /// Not assigned in the static constructor, so it holds default(StencilMode): disabled, with
        /// both masks and the reference value zero.
        /// </summary>
        public static readonly StencilMode Default;
        #endregion Default constants

        [MethodImpl(MethodImplOptions.NoInlining)]
        static StencilMode()
        {
        }

        #region IFastAccess implementation
        /// <summary>
        /// Static, so one map is shared by every StencilMode value.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
		#endregion IFastAccess implementation

    } // StencilMode

    /// <summary>
    /// Full fixed-function state for a material: blend, stencil, culling, depth and polygon fill,
    /// each set independently through write-only properties.
    /// </summary>
    public struct MaterialStates
	{
        private BlendMode blendMode;
        private StencilMode stencil;
        private CullMode cullMode;
        private bool depthTestEnabled;
        private bool depthWriteEnabled;
        private CompareFunction depthFunction;
        private PolygonMode polygonMode;

        /// <summary>
        /// Chains to this() so every field starts at zero before the given ones are set; stencil,
        /// depth function and polygon mode therefore keep their zero values. One flag drives both
        /// depth test and depth write, so to have only one of them on, set DepthTestEnabled or
        /// DepthWriteEnabled afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public MaterialStates(BlendMode blendMode, bool depthEnabled = true, CullMode cullMode = Engine.CullMode.CullClockwise) : this()
		{
			this.blendMode = blendMode;
			depthTestEnabled = depthEnabled;
			depthWriteEnabled = depthEnabled;
			this.cullMode = cullMode;
		}
		 
		public BlendMode BlendMode
		{
			 [MethodImpl(MethodImplOptions.NoInlining)]
			 set
			 {
			 	blendMode = value;
			 }
		} 

		public StencilMode Stencil
		{
			 [MethodImpl(MethodImplOptions.NoInlining)]
			 set
			 {
			 	stencil = value;
			 }
		}
        
		public CullMode CullMode
		{
			 [MethodImpl(MethodImplOptions.NoInlining)]
			 set
			 {
			 	cullMode = value;
			 }
		} 

		public bool DepthTestEnabled
		{
			 [MethodImpl(MethodImplOptions.NoInlining)]
			 set
			 {
			 	depthTestEnabled = value;
			 }
		} 

		public bool DepthWriteEnabled
		{
			 [MethodImpl(MethodImplOptions.NoInlining)]
			 set
			 {
			 	depthWriteEnabled = value;
			 }
		} 

		public CompareFunction DepthFunction
		{
			 [MethodImpl(MethodImplOptions.NoInlining)]
			 set
			 {
			 	depthFunction = value;
			 }
		} 

		public PolygonMode PolygonMode
		{
			 [MethodImpl(MethodImplOptions.NoInlining)]
			 set
			 {
			 	polygonMode = value;
			 }
		}

        #region Default constants
        public static readonly MaterialStates Opaque;
        
        public static readonly MaterialStates Alpha;
        #endregion Default constants

        /// <summary>
        /// Opaque draws with depth test and depth write on and clockwise culling; Alpha passes
        /// false, so blended geometry neither tests nor writes depth, and it still culls clockwise
        /// faces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static MaterialStates()
        {
            Opaque = new MaterialStates(BlendMode.Opaque);
            Alpha = new MaterialStates(BlendMode.Alpha, false);
        }
	} // MaterialStates
	
	/// <summary>
	/// Managed handle to a native material user-data object; an instance made by the internal
	/// constructor borrows its pointer, while ConstructNative makes one that this object owns and
	/// destructs on Dispose.
	/// </summary>
	public class MaterialUserData : IDisposable, INativeReference
	{
        #region Native call
		/// <summary>
		/// "__Internal" binds these entry points to native code linked into the running process
		/// rather than to a separate library; every call passes the raw self pointer.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="MaterialUserData_Destruct")]
			private static extern void MaterialUserData_Destruct(IntPtr self);
		
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="MaterialUserData_Construct")]
			private static extern IntPtr MaterialUserData_Construct();
		
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="MaterialUserData_Get")]
			private static extern IntPtr MaterialUserData_Get(IntPtr self);
		
		/// <summary>
		/// The native bool comes back as one byte (U1), matching a C++ bool rather than the default
		/// four-byte BOOL.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="MaterialUserData_GetSortByMaterial")]
		[return:System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			private static extern bool MaterialUserData_GetSortByMaterial(IntPtr self);
		
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="MaterialUserData_SetSortByMaterial")]
			private static extern void MaterialUserData_SetSortByMaterial(IntPtr self, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool sortByMaterial);
		#endregion Native call

        [Ixtarex.Templates.TemplateIgnore(true)]private IntPtr self;
        private Action disposing;
        private bool autoDestroy;
        private bool disposed;

        /// <summary>
        /// Not cached: every get and set goes straight to the native object through self.
        /// </summary>
        public bool SortByMaterial 
        {
            get { return MaterialUserData_GetSortByMaterial(self); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                MaterialUserData_SetSortByMaterial(self, value);
            }
        }

        /// <summary>
        /// Internal, so instances come only from the engine (Material.UserData) and this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal MaterialUserData(IntPtr self)
        {
            // The pointer stays its owner's; this wrapper never destructs it.
            InitSelf(self, false);
        }
		
        /// <summary>
        /// Handlers run inside CloseHandle after disposed is set but before the native destruct, so
        /// self still points at a live object while they run.
        /// </summary>
        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                disposing += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                disposing -= value;
            }
        }

        #region Destructors
        /// <summary>
        /// Records the native pointer and whether Dispose may destruct it; autoDestroy defaults to
        /// true, so a caller that does not own the pointer must pass false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        /// <summary>
        /// Runs once per pointer: the zero check, together with clearing self afterwards, makes a
        /// second call do nothing. If self is already zero, disposed stays false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            if (self != IntPtr.Zero)
            {
                disposed = true;
                disposing?.Invoke();
                MaterialUserData_Destruct(self);
                self = IntPtr.Zero;
            }
        }

        [Ixtarex.Templates.TemplateIgnore(true)]
		IntPtr INativeReference.Self 
        { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return self; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// Does nothing for a borrowed pointer (autoDestroy false) or after the first disposal;
        /// otherwise it destructs through Dispose2 and tells the runtime to skip finalizing this
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			if (!disposed && autoDestroy)
			{
				Dispose2(true);
				GC.SuppressFinalize(this);
			}
		}

        /// <summary>
        /// Virtual so a subclass can release its own resources as well; an override must still
        /// reach CloseHandle, or the native object is never destructed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            CloseHandle();
        }
        #endregion Destructors

		/// <summary>
		/// Creates a new native object and records it as owned, so the next Dispose destructs it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative()
		{
			InitSelf(MaterialUserData_Construct());
		}
		
	} // MaterialUserData
	
} // Ixtarex
