/*
 * Binds an abstract world-renderer component to a native counterpart through C-calling-convention
 * entry points linked into the host executable, holding that object's address in the private self
 * field. A subclass supplies the per-frame drawing in RenderImpl, and the native declarations
 * cover scene begin/end, culling-group setup, render-pass begin/end, layer, fullscreen and debug
 * draws. Lifetime runs through InitSelf, which records the native pointer and an autoDestroy flag,
 * then Dispose2, which calls CloseHandle to destroy the native object once and zero the pointer.
 * Every method is marked NoInlining, so the JIT keeps each as a separate call.
 */
using Ixtarex.Aspects;
using Ixtarex.Common;
using Ixtarex.Templates;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Subclasses must implement RenderImpl. The native pointer lives here, so the object must be
	/// disposed for its native half to be released.
	/// </summary>
	public abstract class WorldRendererComponent : Component, IWorldRenderer, IRenderPassCreator, IDisposable, INativeReference, IFastAccess
	{
		/// <summary>
		/// Abstract hook that concrete renderers override with their frame drawing; it receives the
		/// render info, target, filter and root object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public abstract void RenderImpl(RenderInfo renderInfo, RenderTarget target, RenderFilter filter, GameObject root);
		/// <summary>
		/// The "__Internal" library name resolves these symbols from the running executable itself
		/// rather than from a separately loaded library. Destruct takes the pointer that
		/// CloseHandle passes from self.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "WorldRendererComponent_Destruct", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] private extern static void WorldRendererComponent_Destruct(IntPtr self);
		/// <summary>
		/// Returns the address of a newly created native renderer, the counterpart released by
		/// WorldRendererComponent_Destruct.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "WorldRendererComponent_Construct", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] private extern static IntPtr WorldRendererComponent_Construct();
		[DllImport("__Internal", EntryPoint = "WorldRendererComponent_SetWorld_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] private extern static void WorldRendererComponent_SetWorld_private(IntPtr self, IntPtr world);
		[DllImport("__Internal", EntryPoint = "WorldRendererComponent_OnDeactivate_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] private extern static void WorldRendererComponent_OnDeactivate_private(IntPtr self);
		/// <summary>
		/// The bool result is marshalled as a single byte (U1), not the default four-byte Win32
		/// BOOL, so a one-byte native bool reads correctly.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "WorldRendererComponent_BeginScene_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] [return: MarshalAs(UnmanagedType.U1)] private extern static bool WorldRendererComponent_BeginScene_private(IntPtr self, IntPtr finalTarget, IntPtr mainCamera, int techniqueMapId, IntPtr rootObject);
		/// <summary>
		/// Overload taking only the final target. Its bool result is also marshalled as one byte.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "WorldRendererComponent_BeginScene_private0", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] [return: MarshalAs(UnmanagedType.U1)] private extern static bool WorldRendererComponent_BeginScene_private0(IntPtr self, IntPtr finalTarget);
		[DllImport("__Internal", EntryPoint = "WorldRendererComponent_EndScene_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] private extern static void WorldRendererComponent_EndScene_private(IntPtr self);
		[DllImport("__Internal", EntryPoint = "WorldRendererComponent_ClearCullingGroups_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] private extern static void WorldRendererComponent_ClearCullingGroups_private(IntPtr self);
		/// <summary>
		/// Returns an int. ComputeRenderListBoundingBox and DrawLayer both take an int
		/// culling-group id.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "WorldRendererComponent_CreateCullingGroups_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] private extern static int WorldRendererComponent_CreateCullingGroups_private(IntPtr self, IntPtr camera, CullingType cullingType, IntPtr rootObject);
		/// <summary>
		/// Variant that takes raw view and projection pointers instead of a camera. isOrthogonal
		/// crosses as one byte to match the native bool size.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "WorldRendererComponent_CreateCullingGroups_private0", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] private extern static int WorldRendererComponent_CreateCullingGroups_private0(IntPtr self, IntPtr view, IntPtr projection, [MarshalAs(UnmanagedType.U1)] bool isOrthogonal, CullingType cullingType, IntPtr rootObject);
		/// <summary>
		/// Returns nothing. Its final argument is a raw pointer, so the caller must supply memory
		/// the native side can write to.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "WorldRendererComponent_ComputeRenderListBoundingBox_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] private extern static void WorldRendererComponent_ComputeRenderListBoundingBox_private(IntPtr self, int cullingGroupId, int layer, DrawLayerFilter filter, IntPtr ret);
		/// <summary>
		/// Enum arguments, including the nested GraphicsSystem.ThreadMode, cross the boundary as
		/// their underlying integer values.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "WorldRendererComponent_BeginRenderPass_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] private extern static void WorldRendererComponent_BeginRenderPass_private(IntPtr self, IntPtr target, ClearBufferBit clearBufferBits, GraphicsSystem.ThreadMode threadMode);
		[DllImport("__Internal", EntryPoint = "WorldRendererComponent_PrepareStaticObjects", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] private extern static void WorldRendererComponent_PrepareStaticObjects(IntPtr self);
		/// <summary>
		/// Draws one layer for a given culling-group id under a pass-state pointer, with filter and
		/// options passed as enum values.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "WorldRendererComponent_DrawLayer_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] private extern static void WorldRendererComponent_DrawLayer_private(IntPtr self, IntPtr passState, int cullingGroupId, int layer, DrawLayerFilter filter, DrawLayerOptions options);
		[DllImport("__Internal", EntryPoint = "WorldRendererComponent_DrawFullscreenQuad_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] private extern static void WorldRendererComponent_DrawFullscreenQuad_private(IntPtr self, IntPtr material);
		[DllImport("__Internal", EntryPoint = "WorldRendererComponent_DrawFullscreenTriangle_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] private extern static void WorldRendererComponent_DrawFullscreenTriangle_private(IntPtr self, IntPtr material);
		/// <summary>
		/// Debug 3D drawing needs a pass-state pointer and a camera pointer, plus the buffer bits
		/// to clear. The 2D variant below takes only the renderer.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "WorldRendererComponent_DrawDebug3D_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] private extern static void WorldRendererComponent_DrawDebug3D_private(IntPtr self, IntPtr passState, IntPtr camera, ClearBufferBit clearBufferBits);
		[DllImport("__Internal", EntryPoint = "WorldRendererComponent_DrawDebug2D_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] private extern static void WorldRendererComponent_DrawDebug2D_private(IntPtr self);
		[DllImport("__Internal", EntryPoint = "WorldRendererComponent_EndRenderPass_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)] private extern static void WorldRendererComponent_EndRenderPass_private(IntPtr self);
		[MethodImpl(MethodImplOptions.NoInlining)] public WorldRendererComponent()
		{
		}
		/// <summary>
		/// Per-pass context implementing IRenderPassContext and IDisposable. It holds a reference
		/// to the renderer it was created for.
		/// </summary>
		private class RenderPassContext : IRenderPassContext, IDisposable
		{
			private WorldRendererComponent renderer;
			[MethodImpl(MethodImplOptions.NoInlining)] public RenderPassContext(WorldRendererComponent renderer)
			{
			}
			private WorldRendererComponent Renderer
			{
				[MethodImpl(MethodImplOptions.NoInlining)] set
				{
				}
			}
			[MethodImpl(MethodImplOptions.NoInlining)] public void Dispose()
			{
				if (!disposed && autoDestroy)
				{
					Dispose2(true);
					GC.SuppressFinalize(this);
				}
			}
			[MethodImpl(MethodImplOptions.NoInlining)] public override void DrawLayer(CameraComponent camera, int layer, DrawLayerFilter filter = DrawLayerFilter.All, CullingType cullingType = CullingType.Automatic, DrawLayerOptions options = DrawLayerOptions.Default, GameObject root = null)
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)] public override void DrawLayer(Matrix4 view, Matrix4 projection, bool isOrthogonal, int layer, DrawLayerFilter filter = DrawLayerFilter.All, CullingType cullingType = CullingType.Automatic, DrawLayerOptions options = DrawLayerOptions.Default, GameObject root = null)
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)] public override void DrawFullscreenQuad(Material postProcess)
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)] public override void DrawFullscreenTriangle(Material postProcess)
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)] public override void DrawDebug3D(CameraComponent camera, ClearBufferBit clearBufferBits = ClearBufferBit.None)
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)] public void CopyCurrentRenderPassState()
			{
			}
		}
		/// <summary>
		/// The single pass context this renderer keeps.
		/// </summary>
		private WorldRendererComponent.RenderPassContext renderPassContext;
		private bool inPass;
		private bool endScene;
		private int currentPostRenderTargetIdx;
		/// <summary>
		/// Render targets used alongside currentPostRenderTargetIdx.
		/// </summary>
		private RenderTarget[] postRenderTargets;
		[MethodImpl(MethodImplOptions.NoInlining)] private void Init()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] protected override void OnCreate()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] protected override void OnDestroy()
		{
		}
		/// <summary>
		/// Address of the native object. IntPtr.Zero means none is attached or CloseHandle has
		/// already destroyed it.
		/// </summary>
		[TemplateIgnore(true)] private IntPtr self;
		/// <summary>
		/// An Action field can hold several handlers combined into one multicast delegate.
		/// </summary>
		private Action disposingHandlers;
		[MethodImpl(MethodImplOptions.NoInlining)] public override void OnDeactivate()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] private void BeginRenderPass(RenderTarget target, ClearBufferBit clearBufferBits = ClearBufferBit.All, GraphicsSystem.ThreadMode threadMode = GraphicsSystem.ThreadMode.Immediate)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] private void EndRenderPass()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public void RenderPass(RenderTarget target, Action<IRenderPassContext> drawFunc, ClearBufferBit clearBufferBits = ClearBufferBit.All, GraphicsSystem.ThreadMode threadMode = GraphicsSystem.ThreadMode.Immediate)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public void RenderSubpass(Action<IRenderPassContext> drawFunc)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public void PrepareStaticInstancingObjects()
		{
		}
		public virtual Texture SceneDepthTexture
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] private void BeginRender(RenderTarget finalTarget, CameraComponent mainCamera, int techniqueMapId, GameObject root)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] private void BeginRender(RenderTarget finalTarget)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] private void EndRender()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] private void ReleasePostRenderTargets()
		{
		}
		private RenderTarget PostRenderTarget
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get;
		}
		private RenderTarget NextPostRenderTarget
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] private void UpdatePostRenderTargets(RenderInfo renderInfo)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public void Render(RenderInfo renderInfo, RenderTarget finalTarget, RenderFilter filter, int techniqueMapId, GameObject root)
		{
		}
		[TemplateIgnore(true)] IntPtr INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return default(IntPtr);
			}
		}
		protected event Action Disposing
		{
			[MethodImpl(MethodImplOptions.NoInlining)] add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)] remove
			{
			}
		}
		/// <summary>
		/// Must run with the pointer returned by native construction before the native-backed calls
		/// can use self. autoDestroy defaults to true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			// The parameter shadows the field, so the this. prefix is required. Without it the
			// assignment would overwrite only the parameter.
			this.autoDestroy = autoDestroy;
		}
		/// <summary>
		/// Destroys the native object at most once. The first call with a non-zero self destructs
		/// it and zeroes the field; any later call sees IntPtr.Zero and does nothing. It does not
		/// consult autoDestroy.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] private void CloseHandle()
		{
			if (self != IntPtr.Zero)
			{
				// The flag is set before the native call, so the object already counts as disposed
				// even if Destruct fails.
				disposed = true;
				WorldRendererComponent_Destruct(self);
				// Clearing the pointer stops a second Dispose2 or CloseHandle from passing a freed
				// address to Destruct.
				self = IntPtr.Zero;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)] void IDisposable.Dispose()
		{
			// The explicit interface implementation forwards to the public Dispose, so both a
			// using block and a direct Dispose() call reach the same code.
			Dispose();
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public void Dispose()
		{
		}
		/// <summary>
		/// The disposing argument is not examined, so the native handle is closed the same way
		/// whether the call comes from Dispose or elsewhere. An override that does not call the
		/// base method leaves the native object alive.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] protected virtual void Dispose2(bool disposing)
		{
			CloseHandle();
		}
		[MethodImpl(MethodImplOptions.NoInlining)] protected virtual void ConstructNative()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] protected void SetWorld_private(IntPtr world)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] protected void OnDeactivate_private()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] protected void EndScene_private()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] protected void ClearCullingGroups_private()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] protected void BeginRenderPass_private(IntPtr target, ClearBufferBit clearBufferBits, GraphicsSystem.ThreadMode threadMode)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public void PrepareStaticObjects()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] protected void DrawLayer_private(IntPtr passState, int cullingGroupId, int layer, DrawLayerFilter filter, DrawLayerOptions options)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] protected void DrawFullscreenQuad_private(IntPtr material)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] protected void DrawFullscreenTriangle_private(IntPtr material)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] protected void DrawDebug3D_private(IntPtr passState, IntPtr camera, ClearBufferBit clearBufferBits)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] protected void DrawDebug2D_private()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] protected void EndRenderPass_private()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] private void Disposed()
		{
		}
		/// <summary>
		/// Set only through InitSelf.
		/// </summary>
		private bool autoDestroy;
		/// <summary>
		/// Set to true by CloseHandle once a native pointer has been destroyed.
		/// </summary>
		private bool disposed;
		/// <summary>
		/// The field is static, so one map keyed by FastTokenKey is shared by every instance of
		/// this component type.
		/// </summary>
		private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
		/// <summary>
		/// Explicit IFastAccess implementation taking a token, a level and a boxed value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
