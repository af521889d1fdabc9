/*
 * Wraps a native scene-node user-data object held as a raw pointer and reached through P/Invoke
 * exports in the process's own image. Each public member forwards that pointer to one export, so
 * nothing is cached on the managed side. There are two ways to get a pointer. ConstructNative
 * creates a native object and owns it. The private constructor wraps an existing pointer without
 * owning it. Disposal runs from Dispose through Dispose2 into IDisposable.Dispose, and only an
 * owning wrapper raises Disposing and destructs. RenderLayers turns a space-separated list of
 * layer names into a clear followed by one add per name.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Ixtarex.Engine
{
    public partial class SceneNodeUserData : IDisposable, INativeReference
	{
		
		/// <summary>
		/// Native object pointer; set to IntPtr.Zero once an owning wrapper has destructed it.
		/// </summary>
		[TemplateIgnore(true)] private IntPtr self;

		protected event Action Disposing;

		private Action closeHandleCallback;
		/// <summary>
		/// True when disposal must destruct the native object. InitSelf defaults it to true, and
		/// the private constructor sets it to false.
		/// </summary>
		private Boolean autoDestroy;
		/// <summary>
		/// Makes the explicit Dispose run its body once; later calls return immediately.
		/// </summary>
		private Boolean disposed;
		
		#region Internal Methods
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_Destruct")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern void SceneNodeUserData_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_Construct")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern IntPtr SceneNodeUserData_Construct(IntPtr sceneNode);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_Get")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern IntPtr SceneNodeUserData_Get(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_GetLayerCount")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern Int32 SceneNodeUserData_GetLayerCount(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_GetLayer")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern Int32 SceneNodeUserData_GetLayer(IntPtr self, Int32 layerIndex);

		/// <summary>
		/// The U1 return marshaling reads the native boolean as a single byte rather than the
		/// default four-byte BOOL.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_HasLayer")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern Boolean SceneNodeUserData_HasLayer(IntPtr self, Int32 layer);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_AddLayer")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern Boolean SceneNodeUserData_AddLayer(IntPtr self, Int32 layer);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_RemoveLayer")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern void SceneNodeUserData_RemoveLayer(IntPtr self, Int32 layer);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_SetLayer")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern Boolean SceneNodeUserData_SetLayer(IntPtr self, Int32 layerIndex, Int32 layer);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_ClearLayers")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern void SceneNodeUserData_ClearLayers(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_CopyLayers")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern void SceneNodeUserData_CopyLayers(IntPtr self, IntPtr handle);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_SetCullMode")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern void SceneNodeUserData_SetCullMode(IntPtr self, SceneNodeCullMode value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_GetCullMode")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern SceneNodeCullMode SceneNodeUserData_GetCullMode(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_SetUsageType")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern void SceneNodeUserData_SetUsageType(IntPtr self, SceneNodeUsageType value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_GetUsageType")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern SceneNodeUsageType SceneNodeUserData_GetUsageType(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_HasPvs")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern Boolean SceneNodeUserData_HasPvs(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_SetDeferred")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static extern void SceneNodeUserData_SetDeferred(IntPtr self, Int32 part, [MarshalAs(UnmanagedType.U1)] Boolean value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_GetDeferred")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern Boolean SceneNodeUserData_GetDeferred(IntPtr self, Int32 part);

		#endregion
		
		/// <summary>
		/// Exposes the raw pointer only through the interface, so callers must cast to
		/// INativeReference to reach it.
		/// </summary>
		[TemplateIgnore(true)] IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get {return self;} }
		
		/// <summary>
		/// Must run before any forwarding member is used, because each of them passes self straight
		/// to native code.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, Boolean autoDestroy = true)
		{
			this.autoDestroy = autoDestroy;
			this.self = _self;
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			System.Action obj = closeHandleCallback;
			obj?.Invoke();
		}
		
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			// Releases the resources associated with the current object.

			if (this.disposed)
				return;

			// Handlers run before the flag is set and before the native object is destructed, so
			// the native object still exists while they run.
			this.Disposing?.Invoke();

			this.disposed = true;

			if (autoDestroy)
			{
				// Reads Self before the field is cleared on the next line, so the destruct call
				// gets the live pointer.
				SceneNodeUserData_Destruct(((INativeReference)this).Self);
				// After this, Self reports IntPtr.Zero.
				this.self = IntPtr.Zero;
			}
		}
		
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Releases the resources associated with the current object.
			this.Dispose2(true);
			// Tells the garbage collector not to run a finalizer for this instance.
			GC.SuppressFinalize(this);
		}
		
		/// <summary>
		/// Only autoDestroy chooses the path; the disposing argument is not read. For a non-owning
		/// wrapper nothing happens: Disposing is not raised and disposed stays false.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			// Releases the resources associated with the current object.
			// The disposing argument must be set to false if this is called by a finalizer.

			if (autoDestroy)
			{
				((IDisposable)this).Dispose();
			}
		}
		
		/// <summary>
		/// Creates the native object for the given scene node. InitSelf's default makes this
		/// wrapper its owner, so Dispose will destruct it.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative(IntPtr sceneNode)
		{
			IntPtr self = SceneNodeUserData_Construct(sceneNode);
			this.InitSelf(self);
		}

		/// <summary>
		/// Returns the native result unchanged; the meaning of false is decided by the native side.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public Boolean AddLayer(Int32 layer)
		{
			return SceneNodeUserData_AddLayer(self, layer);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void RemoveLayer(Int32 layer)
		{
			SceneNodeUserData_RemoveLayer(self, layer);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void ClearLayers()
		{
			SceneNodeUserData_ClearLayers(self);
		}

		/// <summary>
		/// The handle is passed through as a raw pointer with no check or conversion.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void CopyLayers(IntPtr handle)
		{
			SceneNodeUserData_CopyLayers(self, handle);
		}

		/// <summary>
		/// The part index goes to native code as is, with no range check here.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void SetDeferred(Int32 part, [MarshalAs(UnmanagedType.U1)] Boolean value)
		{
			SceneNodeUserData_SetDeferred(self, part, value);
		}

		/// <summary>
		/// Both accessors cross into native code on every call, so reading the property twice makes
		/// two native calls.
		/// </summary>
		public SceneNodeCullMode CullMode
		{
			get { return SceneNodeUserData_GetCullMode(self); }
			[MethodImplAttribute(MethodImplOptions.NoInlining)] set { SceneNodeUserData_SetCullMode(self, value); }
		}

		public SceneNodeUsageType UsageType
		{
			get { return SceneNodeUserData_GetUsageType(self); }
			[MethodImplAttribute(MethodImplOptions.NoInlining)] set { SceneNodeUserData_SetUsageType(self, value); }
		}

		/// <summary>
		/// Wraps a pointer owned elsewhere; disposing this wrapper leaves the native object alive.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private SceneNodeUserData(IntPtr self)
		{
			this.autoDestroy = false;
			this.self = self;
		}

		/// <summary>
		/// Replaces every layer with the single given one by sending World.BitMask's result through
		/// the RenderLayers setter.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void SetPrimaryRenderLayer(World.RenderLayer renderLayer)
		{
			RenderLayers = World.BitMask(renderLayer);
		}
		
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void SetPrimaryRenderLayer(int renderLayer)
		{
			RenderLayers = World.BitMask(renderLayer);
		}
		
		/// <summary>
		/// Write-only property: assigning replaces the layer set, and it cannot be read back.
		/// </summary>
		public string RenderLayers
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			set
			{
				// Repeated or trailing spaces produce empty entries; for example "A  B" splits
				// into "A", "", "B". A null value throws here, before any layer is cleared.
				var parts = value.Split(' ');
				// Clearing first makes assignment a replacement rather than a merge; an empty
				// string leaves no layers at all.
				ClearLayers();
				foreach(var s in parts)
				{
					// Skips the empty entries produced by the split above.
					if(string.IsNullOrEmpty(s))
						continue;
					// Each name is parsed to a layer value and cast to int. AddLayer's result is
					// not checked, and a repeated name calls AddLayer again.
					AddLayer((int)World.RenderLayer.ParseValue(s));	
				}
			}
		}
    }
}
