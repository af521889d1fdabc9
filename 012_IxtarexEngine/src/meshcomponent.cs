/*
 * Wraps a native mesh object for the engine's component system. Nearly every member forwards to an
 * exported native function and passes the handle held in self, which ConstructNative sets.
 * Geometry comes in through AddLine, AddTriangles, or the InitializeAsLinesOrTriangles then
 * GenerateMesh pair. Each of these creates a native part, pins managed arrays while their data is
 * copied across, and then refreshes the bounding box. Materials are kept in a managed list and
 * pushed buffer by buffer to native code, with one OnMaterialsChanged notification per batch. The
 * nested MeshPartInternal is a view of one part, reached by index through the owning component's
 * handle.
 */
namespace Ixtarex.Engine
{
	using Ixtarex.Templates;
	using System;
	using System.Collections;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Vertex and index data live on the native side and are reached through self. The only
	/// geometry held in managed memory is the pair of lists kept for GenerateMesh; apart from that,
	/// the class keeps only the materials list.
	/// </summary>
	[ComponentAttribute("Graphics/Geometry/Mesh", true), KeepInHeadlessMode(false), RequiredSystem(typeof(LightManagerComponent))]
	public class MeshComponent : SceneNodeComponent, IBounded, IMaterialProvider, Ixtarex.Engine.ITrianglesProvider, Ixtarex.Engine.IUngroupableComponent, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Caches, per concrete runtime type, whether instances join the before-render group.
		/// IsGroupMember fills it through GetOrAdd, so the test runs about once per type, and the
		/// concurrent dictionary lets several threads ask at the same time.
		/// </summary>
		private static ConcurrentDictionary<Type, bool> useMeshBeforeRenderComponentGroup;
		private static System.Reflection.MethodInfo meshOnBeforeRenderMethod;
		/// <summary>
		/// Factory that IsGroupMember hands to GetOrAdd for a type not yet cached. Under contention
		/// GetOrAdd may call it more than once for the same type and keep only one result, so it
		/// should have no side effects.
		/// </summary>
		private static Func<Type, bool> shouldBeInMeshOnBeforeRenderComponentGroup;
		public static bool CastShadowDefaultValue;
		/// <summary>
		/// The one group IsGroupMember treats specially; membership in any other group is
		/// unconditional.
		/// </summary>
		private ComponentGroup BeforeRenderComponentGroup;
		private bool advanced;
		private uint instancingCount;
		/// <summary>
		/// Managed copy of the last sequence given to Materials. The getter returns this list
		/// itself, so it holds null until Materials is first set. It does not follow materials
		/// changed through SetMaterial or SetMaterial_private.
		/// </summary>
		private List<Material> materials;
		/// <summary>
		/// Backing delegate for OnMaterialsChanged; SendMaterialsChanged invokes it.
		/// </summary>
		private EventHandler materialsChanged;
		private List<MeshPart> parts;
		private bool canPart;
		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		public event Action<Component, ComponentGroup> GroupMembershipChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		/// <summary>
		/// "__Internal" resolves these entry points in the running executable rather than in a
		/// separate library. Each instance call takes the native object as self, and every bool
		/// crosses as one byte (U1), in both directions. Construct returns the handle that
		/// ConstructNative stores in self.
		/// </summary>
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_Construct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr MeshComponent_Construct();
		/// <summary>
		/// The cube and sphere binders take the same arguments, self and a game object handle, and
		/// differ only in entry point.
		/// </summary>
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_BindToNewSceneNodeCube_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_BindToNewSceneNodeCube_private(IntPtr self, IntPtr gameObject);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_BindToNewSceneNodeSphere_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_BindToNewSceneNodeSphere_private(IntPtr self, IntPtr gameObject);
		/// <summary>
		/// Returns a pointer to a native ANSI string; DataID copies it into a managed string.
		/// </summary>
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetDataID")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr MeshComponent_GetDataID(IntPtr self);
		/// <summary>
		/// batchSkinnedMesh is passed straight through as a one-byte bool.
		/// </summary>
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetStaticallyBatchable")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool MeshComponent_GetStaticallyBatchable(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool batchSkinnedMesh);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetReceiveShadow_private")]
		[return: MarshalAs(UnmanagedType.U1)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern bool MeshComponent_GetReceiveShadow_private(IntPtr self);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_SetReceiveShadow_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_SetReceiveShadow_private(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);
		/// <summary>
		/// Two part-count entry points exist: PartCount uses this one, while GetTrianglesCount uses
		/// the private variant below.
		/// </summary>
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetPartCount")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int MeshComponent_GetPartCount(IntPtr self);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetGeometryName")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr MeshComponent_GetGeometryName(IntPtr self);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_InitCustomMesh_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int MeshComponent_InitCustomMesh_private(IntPtr self);
		/// <summary>
		/// Returns the new part's index. GenerateMesh and AddPart then use that index as
		/// bufferIndex for the vertex and index writes to the same part.
		/// </summary>
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_CreateMeshPart_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int MeshComponent_CreateMeshPart_private(IntPtr self, PrimitiveType primitive, int vertexCount, int indexCount, GlitchVertexDescriptor vertexDescriptor, IntPtr material, [MarshalAs(UnmanagedType.U1)] bool dynamicVertex, [MarshalAs(UnmanagedType.U1)] bool dynamicIndex);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_Clear_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_Clear_private(IntPtr self);
		/// <summary>
		/// Primitive counts are per buffer, addressed by bufferIndex; GetTrianglesCount sums them
		/// over all parts.
		/// </summary>
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetPrimitiveCount_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int MeshComponent_GetPrimitiveCount_private(IntPtr self, int bufferIndex);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_SetPrimitiveCount_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_SetPrimitiveCount_private(IntPtr self, int bufferIndex, int value);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetPrimitiveType_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern PrimitiveType MeshComponent_GetPrimitiveType_private(IntPtr self, int bufferIndex);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetPartCount_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int MeshComponent_GetPartCount_private(IntPtr self);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetVertexCount_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int MeshComponent_GetVertexCount_private(IntPtr self, int bufferIndex);
		/// <summary>
		/// count is the number of values and valueSize the byte size of one value, matching how
		/// AddPart passes an array length and the sizeof of its element type. The attribute is the
		/// native enum, which callers produce by casting VertexAttributes.
		/// </summary>
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetVertexData_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int MeshComponent_GetVertexData_private(IntPtr self, int bufferIndex, glitch.video.E_VERTEX_ATTRIBUTE attribute, IntPtr destBuffer, int count, int valueSize);
		/// <summary>
		/// The write counterpart of the read above. It takes a source pointer that must stay valid,
		/// and pinned if managed, for the duration of the call.
		/// </summary>
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_SetVertexData_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int MeshComponent_SetVertexData_private(IntPtr self, int bufferIndex, glitch.video.E_VERTEX_ATTRIBUTE attribute, IntPtr sourceBuffer, int count, int valueSize, MeshVertexOptions options);
		/// <summary>
		/// Overload that takes one block of dataSize bytes rather than a single attribute;
		/// SetVertexData_private reaches it.
		/// </summary>
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_SetVertexData_private0")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_SetVertexData_private0(IntPtr self, int bufferIndex, IntPtr data, int dataSize, MeshVertexOptions options);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_BindVertexBuffer_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_BindVertexBuffer_private(IntPtr self, int bufferIndex);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_BindAllVertexBuffers")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_BindAllVertexBuffers(IntPtr self);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetIndexCount_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int MeshComponent_GetIndexCount_private(IntPtr self, int bufferIndex);
		/// <summary>
		/// The index read and write take a valueSize per index, so 16-bit and 32-bit index arrays
		/// can share one entry point; AddPart sends sizeof(int).
		/// </summary>
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetIndexData_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int MeshComponent_GetIndexData_private(IntPtr self, int bufferIndex, IntPtr destBuffer, int count, int valueSize, MeshIndexOptions options);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_SetIndexData_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int MeshComponent_SetIndexData_private(IntPtr self, int bufferIndex, IntPtr sourceBuffer, int count, int valueSize, MeshIndexOptions options);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_BindIndexBuffer_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_BindIndexBuffer_private(IntPtr self, int bufferIndex);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_BindAllIndexBuffers")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_BindAllIndexBuffers(IntPtr self);
		/// <summary>
		/// Takes two native attribute values to compare; only the unshare direction has a managed
		/// wrapper here.
		/// </summary>
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_IsVertexAttributeShared_private")]
		[return: MarshalAs(UnmanagedType.U1)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern bool MeshComponent_IsVertexAttributeShared_private(IntPtr self, glitch.video.E_VERTEX_ATTRIBUTE attribute1, glitch.video.E_VERTEX_ATTRIBUTE attribute2);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_UnsharedVertexAttribute_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_UnsharedVertexAttribute_private(IntPtr self, glitch.video.E_VERTEX_ATTRIBUTE attribute);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetMaterialCount_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int MeshComponent_GetMaterialCount_private(IntPtr self);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetMaterial_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr MeshComponent_GetMaterial_private(IntPtr self, int bufferIndex);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_SetMaterial_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_SetMaterial_private(IntPtr self, int bufferIndex, IntPtr handle);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_UpdateBoundingBox")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_UpdateBoundingBox(IntPtr self);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetAllowImplicitBoundingBoxUpdate")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool MeshComponent_GetAllowImplicitBoundingBoxUpdate(IntPtr self);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_SetAllowImplicitBoundingBoxUpdate")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_SetAllowImplicitBoundingBoxUpdate(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool allow);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_SetTechniqueModifierEnable")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_SetTechniqueModifierEnable(IntPtr self, IntPtr techniqueModifier, [MarshalAs(UnmanagedType.U1)] bool enable);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetSkinned")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool MeshComponent_GetSkinned(IntPtr self);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetBoneCount")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int MeshComponent_GetBoneCount(IntPtr self);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_AttachSkeleton")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_AttachSkeleton(IntPtr self, IntPtr skeletonRoot);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_AttachSkeletonByUID")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_AttachSkeletonByUID(IntPtr self, IntPtr skeletonRoot);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_SetSkinningEnabled")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_SetSkinningEnabled(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool enable);
		/// <summary>
		/// The buffer queries below are per part, keyed by partIdx, and return sizes, strides and
		/// masks as unsigned values.
		/// </summary>
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetVertexBufferHandlePtr_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr MeshComponent_GetVertexBufferHandlePtr_private(IntPtr self, int partIdx);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetIndexBufferHandlePtr_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr MeshComponent_GetIndexBufferHandlePtr_private(IntPtr self, int partIdx);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetVertexBufferSize_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern uint MeshComponent_GetVertexBufferSize_private(IntPtr self, int partIdx);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetVertexBufferStride_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern uint MeshComponent_GetVertexBufferStride_private(IntPtr self, int partIdx);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetIndexBufferSize_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern uint MeshComponent_GetIndexBufferSize_private(IntPtr self, int partIdx);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetVertexAttributesMask_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern uint MeshComponent_GetVertexAttributesMask_private(IntPtr self, int partIdx);
		/// <summary>
		/// Static entry points with no self: the hardware-skinning flag is a single native setting
		/// rather than a per-mesh one.
		/// </summary>
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetEnableHardwareSkinning")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool MeshComponent_GetEnableHardwareSkinning();
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_SetEnableHardwareSkinning")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_SetEnableHardwareSkinning([MarshalAs(UnmanagedType.U1)] bool enable);
		/// <summary>
		/// The transform flag setters each take one U1 bool and apply to the scene node behind
		/// self.
		/// </summary>
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_SetTransformSceneNodePulseDirty")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_SetTransformSceneNodePulseDirty(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool dirty);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetTransformSceneNodePulseDirty")]
		[return: MarshalAs(UnmanagedType.U1)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern bool MeshComponent_GetTransformSceneNodePulseDirty(IntPtr self);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetTransformSceneNodeDirty")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool MeshComponent_GetTransformSceneNodeDirty(IntPtr self);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_SetTransformSceneNodeIsNeverDirty")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_SetTransformSceneNodeIsNeverDirty(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool isNeverDirty);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_SetTransformSceneNodeActive")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_SetTransformSceneNodeActive(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool active);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_UpdateCachedTransformation")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_UpdateCachedTransformation(IntPtr self);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_SetAutomaticCulling")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_SetAutomaticCulling(IntPtr self, glitch.scene.E_CULLING_TYPE cullingType);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_SetupHardwareSkinning_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_SetupHardwareSkinning_private(IntPtr self, int meshBufferIdx);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_SetSkinningMode_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_SetSkinningMode_private(IntPtr self, int meshBufferIdx, SkinningMode mode);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetSkinningMode_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern SkinningMode MeshComponent_GetSkinningMode_private(IntPtr self, int meshBufferIdx);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_Warmup_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_Warmup_private(IntPtr self);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_OnBeforeRender_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_OnBeforeRender_private(IntPtr self);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_SetBoundingBox_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_SetBoundingBox_private(IntPtr self, IntPtr boundingBox);
		/// <summary>
		/// Takes an index and two U1 flags, and returns an int from native code.
		/// </summary>
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_ActiveDriverBinding")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int MeshComponent_ActiveDriverBinding(IntPtr self, int index, [MarshalAs(UnmanagedType.U1)] bool state, [MarshalAs(UnmanagedType.U1)] bool onlyIfbatched);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetInstanceCount_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern uint MeshComponent_GetInstanceCount_private(IntPtr self);
		/// <summary>
		/// Returns a one-byte bool reporting whether the native side accepted the instance count.
		/// </summary>
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_SetInstanceCount_private")]
		[return: MarshalAs(UnmanagedType.U1)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern bool MeshComponent_SetInstanceCount_private(IntPtr self, uint count);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_SetIsInstanciable_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_SetIsInstanciable_private(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetIsInstanciable_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool MeshComponent_GetIsInstanciable_private(IntPtr self);
		/// <summary>
		/// IsStatic writes through the setter below; this getter has no managed caller in this
		/// file.
		/// </summary>
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetIsStatic")]
		[return: MarshalAs(UnmanagedType.U1)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern bool MeshComponent_GetIsStatic(IntPtr self);
		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_SetIsStatic")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void MeshComponent_SetIsStatic(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

		/// <summary>
		/// The setter only stores the flag in the field. InstancingCount's VisibleIf attribute
		/// refers to this property by its name, so renaming it breaks that link.
		/// </summary>
		[global::Ixtarex.Templates.TemplateIgnoreAttribute(true)]
		[Category("Render States")]
		public bool Advanced
		{
  			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				advanced = value;
			}
		}

		/// <summary>
		/// The setter stores the value in the field only; no native call is made here.
		/// </summary>
		[Category("Render States"), Description("If instancing is enabled, the shader must be written accordingly."), global::Ixtarex.Util.VisibleIfAttribute("Advanced")]
		public uint InstancingCount
		{
  			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				instancingCount = value;
			}
		}

		/// <summary>
		/// Public route to the native instanceable flag; SetIsInstanciable_private makes the same
		/// call for subclasses.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetIsInstanciable(bool value)
		{
			MeshComponent_SetIsInstanciable_private(self, value);
		}

		/// <summary>
		/// Write-only property that goes through the protected SetReceiveShadow_private helper, so
		/// a subclass overriding nothing still reaches native code.
		/// </summary>
		public bool ReceiveShadow
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetReceiveShadow_private(value);
			}
		}

		/// <summary>
		/// Materials used by the mesh.
		///  @note The returned value is cached.
		/// Setting them gives the mesh's buffers their materials in turn.
		/// </summary>
		public IEnumerable<Material> Materials
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return materials; }
			set
			{
				// Copies the sequence first, so a lazy source such as Enumerable.Repeat is turned
				// into a real list. A null value throws ArgumentNullException here, before any
				// native call.
				materials = new List<Material>(value);
				// Buffer indices follow the order of the sequence: the first material goes to
				// buffer 0, the second to buffer 1, and so on. Buffers beyond the sequence's
				// length are not touched.
				int bufferIndex = 0;
				foreach (var material in value)
					SetMaterial(bufferIndex++, material.Handle, false);
				SendMaterialsChanged();
			}
		}

		/// <summary>
		/// The model object whose mesh this one shows in place of its own.
		/// </summary>
		public GameObject RawModel { get; set; }

		/// <summary>
		/// Kept internal so renderer code in the same assembly can add and remove entries; other
		/// callers see it only through the Renderers enumerable.
		/// </summary>
		internal readonly List<MeshRendererComponent> renderers = new List<MeshRendererComponent>();

		/// <summary>
		/// The renderers that draw the mesh (MeshRendererComponent.AddMesh).
		/// </summary>
		public IEnumerable<MeshRendererComponent> Renderers { get { return renderers; } }

		/// <summary>
		/// The number of materials used by the mesh.
		/// </summary>
		public int MaterialCount
		{
			// Asked of native code on every read, so it reflects the native slot count, unlike the
			// cached Materials list.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return MeshComponent_GetMaterialCount_private(self); }
		}

		/// <summary>
		/// Triggered after the list of materials is changed
		/// </summary>        
		public event EventHandler OnMaterialsChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				// Standard delegate combine. The same handler added twice is called twice, and
				// each removal takes off one copy.
				materialsChanged += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				materialsChanged -= value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearMaterialCache(bool sendMaterialChangedEvent=true)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SendMaterialsChanged()
		{
			// The null-conditional call does nothing when there are no subscribers. Handlers run
			// synchronously on the calling thread, with this as sender and EventArgs.Empty.
			materialsChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Replaces the Material of the element specified by the bufferIndex
		/// </summary>
		/// <param name="bufferIndex">The position of the material in the list</param>
		/// <param name="handle">Handle to a Material</param>
		/// <param name="sendMaterialChangedEvent">Should the "OnMaterialsChanged" event be sent after the material is set?</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetMaterial(int bufferIndex, IntPtr handle, bool sendMaterialChangedEvent=true)
		{
			// The native material is set before the event fires, so handlers already see the new
			// material in that slot.
			SetMaterial_private(bufferIndex, handle);
			if (sendMaterialChangedEvent)
				SendMaterialsChanged();
		}

		/// <summary>
		/// Overrides all materials with the specified material, optionally copying existing material parameters.
		/// </summary>
		/// <param name="material">Material to override the existing ones</param>
		/// <param name="keepOriginalParameters">If true, copies the existing material parameters.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OverrideMaterial(string name, Material material, bool keepOriginalParameters)
		{
			// Repeats the one material once per native material slot and routes the result through
			// the Materials setter, so every buffer gets it and one event fires. With
			// MaterialCount 3 this gives [material, material, material] for buffers 0 to 2. With
			// 0, no buffer is set but the event still fires.
			Materials = System.Linq.Enumerable.Repeat(material, MaterialCount);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
		}

		/// <summary>
		/// Executed when the object becomes active.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnActivate()
		{
		}

		/// <summary>
		/// Called just before the SceneManager calls the Draw method.
		/// </summary>
		/// <param name="renderInfo">The RenderInfo that exists in the current context</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnBeforeRender(RenderInfo renderInfo)
		{
			// Forwards only the handle; renderInfo is not passed to native code.
			MeshComponent_OnBeforeRender_private(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitParts()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearParts()
		{
		}

		/// <summary>
		/// The number of mesh parts.
		/// </summary>
		public int PartCount
		{
			// Read from native code on each access. AddLine, AddTriangles and GenerateMesh each
			// create a new native part.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return MeshComponent_GetPartCount(self); }
		}

		public IEnumerable<MeshPart> Parts
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetAllVertexData<T>(VertexAttributes attribute, T[] data, MeshVertexOptions options=MeshVertexOptions.None)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetAllIndices(ushort[] indices, MeshIndexOptions options=MeshIndexOptions.None)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetAllVertexColors(Ixtarex.Engine.Color32[] colors, MeshVertexOptions options=MeshVertexOptions.None)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UnsharedVertexAttribute(VertexAttributes vertexAttributes)
		{
			// The cast keeps the numeric value, so each VertexAttributes member must carry the
			// same number as the native attribute it stands for.
			MeshComponent_UnsharedVertexAttribute_private(self, (glitch.video.E_VERTEX_ATTRIBUTE)vertexAttributes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void ConstructNative()
		{
			// self is set before sceneNodeBound fires, because handlers may call members that pass
			// self to native code.
			self = MeshComponent_Construct();
			// This is where SceneNodeBound listeners learn that the native object exists; the ?.
			// makes it harmless when there are none.
			sceneNodeBound?.Invoke(this, EventArgs.Empty);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void BindToNewSceneNodeCube_private(IntPtr gameObject)
		{
			// Hands the game object's handle to native code together with self.
			MeshComponent_BindToNewSceneNodeCube_private(self, gameObject);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void BindToNewSceneNodeSphere_private(IntPtr gameObject)
		{
			MeshComponent_BindToNewSceneNodeSphere_private(self, gameObject);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetReceiveShadow_private([MarshalAs(UnmanagedType.U1)] bool value)
		{
			MeshComponent_SetReceiveShadow_private(self, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Clear_private()
		{
			MeshComponent_Clear_private(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetPrimitiveCount_private(int bufferIndex, int value)
		{
			// Sets the primitive count of one buffer; MeshPartInternal.PrimitiveCount reaches it
			// with the part's own index.
			MeshComponent_SetPrimitiveCount_private(self, bufferIndex, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetVertexData_private(int bufferIndex, IntPtr data, int dataSize, MeshVertexOptions options)
		{
			// Sends one raw block through the private0 entry point rather than a single attribute.
			MeshComponent_SetVertexData_private0(self, bufferIndex, data, dataSize, options);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void BindVertexBuffer_private(int bufferIndex)
		{
			// Binds one buffer by index; MeshPartInternal.BindVertexBuffer passes its partIndex
			// here.
			MeshComponent_BindVertexBuffer_private(self, bufferIndex);
		}

		/// <summary>
		/// Binds the vertex buffers of all parts to the active render device
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BindAllVertexBuffers()
		{
			MeshComponent_BindAllVertexBuffers(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void BindIndexBuffer_private(int bufferIndex)
		{
			// Index-buffer twin of BindVertexBuffer_private, used by
			// MeshPartInternal.BindIndexBuffer.
			MeshComponent_BindIndexBuffer_private(self, bufferIndex);
		}

		/// <summary>
		/// Binds the index buffers of all parts to the active render device
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BindAllIndexBuffers()
		{
			MeshComponent_BindAllIndexBuffers(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void UnsharedVertexAttribute_private(glitch.video.E_VERTEX_ATTRIBUTE attribute)
		{
			MeshComponent_UnsharedVertexAttribute_private(self, attribute);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetMaterial_private(int bufferIndex, IntPtr handle)
		{
			// Raises no OnMaterialsChanged event; SetMaterial wraps this with the optional event.
			MeshComponent_SetMaterial_private(self, bufferIndex, handle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateBoundingBox()
		{
			// AddPart and GenerateMesh call this last, after vertex and index data are written for
			// the new part.
			MeshComponent_UpdateBoundingBox(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetTechniqueModifierEnable(string techniqueModifier, [MarshalAs(UnmanagedType.U1)] bool enable)
		{
			// A null name is sent as a zero pointer. Otherwise an ANSI copy is made in unmanaged
			// memory, and it lives only for the native call.
			IntPtr techniqueModifierPtr = techniqueModifier == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(techniqueModifier);
			try
			{
				MeshComponent_SetTechniqueModifierEnable(self, techniqueModifierPtr, enable);
			}
			finally
			{
				// The finally frees the copy even if the native call throws; the null case
				// allocated nothing, so there is nothing to free.
				if (techniqueModifierPtr != IntPtr.Zero) Marshal.FreeHGlobal(techniqueModifierPtr);
			}
		}

		/// <param name="partIdx">Index of this mesh part</param>
		/// <param name="unit">Index of the texture set whose scale / offset you want to change</param>
		/// <param name="scaleOffset">The scale and offset of the texture set unit</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetTexCoordScaleOffset(int partIdx, int unit, Vector4 scaleOffset)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AttachSkeleton(IntPtr skeletonRoot)
		{
			// Passes the skeleton root handle through unchanged; AttachSkeletonByUID uses the same
			// argument shape with a different entry point.
			MeshComponent_AttachSkeleton(self, skeletonRoot);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AttachSkeletonByUID(IntPtr skeletonRoot)
		{
			MeshComponent_AttachSkeletonByUID(self, skeletonRoot);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSkinningEnabled([MarshalAs(UnmanagedType.U1)] bool enable)
		{
			MeshComponent_SetSkinningEnabled(self, enable);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetTransformSceneNodePulseDirty([MarshalAs(UnmanagedType.U1)] bool dirty)
		{
			MeshComponent_SetTransformSceneNodePulseDirty(self, dirty);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetTransformSceneNodeIsNeverDirty([MarshalAs(UnmanagedType.U1)] bool isNeverDirty)
		{
			MeshComponent_SetTransformSceneNodeIsNeverDirty(self, isNeverDirty);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetTransformSceneNodeActive([MarshalAs(UnmanagedType.U1)] bool active)
		{
			MeshComponent_SetTransformSceneNodeActive(self, active);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateCachedTransformation()
		{
			MeshComponent_UpdateCachedTransformation(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetAutomaticCulling(glitch.scene.E_CULLING_TYPE cullingType)
		{
			MeshComponent_SetAutomaticCulling(self, cullingType);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetupHardwareSkinning_private(int meshBufferIdx)
		{
			// Per-buffer setup keyed by meshBufferIdx, the same index space as part indices.
			MeshComponent_SetupHardwareSkinning_private(self, meshBufferIdx);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetSkinningMode_private(int meshBufferIdx, SkinningMode mode)
		{
			// MeshPartInternal.SkinningMode calls the extern directly with its partIndex rather
			// than going through this helper.
			MeshComponent_SetSkinningMode_private(self, meshBufferIdx, mode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Warmup_private()
		{
			MeshComponent_Warmup_private(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnBeforeRender_private()
		{
			MeshComponent_OnBeforeRender_private(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetBoundingBox_private(AxisBox3 boundingBox)
		{
			unsafe
			{
				// boundingBox is a by-value parameter on the stack, so taking its address needs no
				// fixed. The pointer is valid only during this call, so the native side has to
				// copy the box rather than keep the pointer.
				MeshComponent_SetBoundingBox_private(self, (IntPtr)(&boundingBox));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetIsInstanciable_private([MarshalAs(UnmanagedType.U1)] bool value)
		{
			// Same native call as the public SetIsInstanciable, kept for subclasses.
			MeshComponent_SetIsInstanciable_private(self, value);
		}

		/// <summary>
		/// An unique identifier of this mesh, used for batching
		/// </summary>
		public string DataID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Marshal.PtrToStringAnsi(MeshComponent_GetDataID(self)); }
		}

		/// <summary>
		/// Setting this to false avoids unnecessary bounding box recalculations for animated meshes if the bounding box is unlikely to change.
		/// </summary>
		public bool AllowImplicitBoundingBoxUpdate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Forwards straight to native code; there is no getter, so the current value
				// cannot be read back through this property.
				MeshComponent_SetAllowImplicitBoundingBoxUpdate(self, value);
			}
		}

		/// <summary>
		/// True if the mesh uses skeletal animations
		/// </summary>
		public bool Skinned
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return MeshComponent_GetSkinned(self); }
		}

		/// <summary>
		/// Setting this to false makes all skinned meshes be calculated on the cpu instead of using the shader.
		/// </summary>
		public static bool EnableHardwareSkinning
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Static and takes no handle, so the value applies to native skinning as a whole
				// rather than to this mesh.
				MeshComponent_SetEnableHardwareSkinning(value);
			}
		}

		/// <summary>
		/// The primitives of all parts.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetTrianglesCount()
		{
			// Adds up the primitives of every part, whatever their type, so line parts add their
			// lines too. For example, a triangle part of 12 and a line part of 4 give 16.
			int count = 0;
			// The part count is fetched from native code at every loop test. With no parts the
			// loop never runs and the result is 0.
			for (int i = 0; i < MeshComponent_GetPartCount_private(self); i++)
				count += MeshComponent_GetPrimitiveCount_private(self, i);
			return count;
		}

		/// <summary>
		/// A mesh belongs to every group its type matches, but to the before-render group only when
		/// its type needs the mesh's OnBeforeRender.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsGroupMember(ComponentGroup group)
		{
			// For any group other than BeforeRenderComponentGroup, || short-circuits to true
			// without touching the cache. For that group, GetOrAdd keys on the concrete type, so
			// each subclass gets its own entry. For example, two meshes of the same subclass share
			// one answer, computed the first time either is asked.
			return group != this.BeforeRenderComponentGroup || useMeshBeforeRenderComponentGroup.GetOrAdd(this.GetType(), shouldBeInMeshOnBeforeRenderComponentGroup);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static MeshComponent()
		{
		}

		/// <summary>
		/// Set a boolean indicating that the mesh is not supposed to change. This leads to more static batching and can save draw calls at best.
		/// </summary>
		public bool IsStatic
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				MeshComponent_SetIsStatic(self, value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		/// <summary>
		/// A view of one native part. It holds the owning component and the part's index and reads
		/// or writes through meshComponent.self each time, keeping no copy of vertex or index data.
		/// Its calls only make sense while that index names an existing part of the component.
		/// </summary>
		public abstract class MeshPartInternal
		{
			private Type vertexType;
			private MeshComponent meshComponent;
			private int partIndex;
			private Material material;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal MeshPartInternal(MeshComponent meshComponent, int partIndex, Type vertexType=null)
			{
				// vertexType defaults to null when the creator has no vertex struct to name.
				this.meshComponent = meshComponent;
				this.partIndex = partIndex;
				this.vertexType = vertexType;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetVertices<T>(T[] vertices, MeshVertexOptions options=MeshVertexOptions.None) where T : struct
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetVertices<T>(VertexAttributes attribute, T[] vertices, MeshVertexOptions options=MeshVertexOptions.None) where T : struct
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void BindVertexBuffer()
			{
				// Goes through the component's protected helper, which pairs the component's
				// handle with this part's index.
				meshComponent.BindVertexBuffer_private(partIndex);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetIndices(int[] indices, MeshIndexOptions options=MeshIndexOptions.Translate)
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void BindIndexBuffer()
			{
				// Same pairing as BindVertexBuffer, for the index buffer.
				meshComponent.BindIndexBuffer_private(partIndex);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetIndices(ushort[] indices, MeshIndexOptions options=MeshIndexOptions.Translate)
			{
			}

			private Type VertexType
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			/// <summary>
			/// Defines how the indices are connected into primitives.
			/// </summary>
            public PrimitiveType PrimitiveType
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return MeshComponent_GetPrimitiveType_private(meshComponent.self, partIndex); }
            }

            public int PrimitiveCount
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    // Write-only and forwarded by index; there is no getter, so the count cannot
                    // be read back through this view.
                    meshComponent.SetPrimitiveCount_private(partIndex, value);
                }
            }

            public int VertexCount
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return MeshComponent_GetVertexCount_private(meshComponent.self, partIndex); }
            }

            public int IndexCount
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return MeshComponent_GetIndexCount_private(meshComponent.self, partIndex); }
            }

            public VertexAttributesCollection Attributes
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
            }

            /// <summary>
            /// Sets the material of this part
            /// </summary>
            public Material Material
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                	// Stored on this view alone. No native call is made here, unlike
                	// MeshComponent.SetMaterial.
                	material = value;
                }
            }

            public MeshStatistics Statistics
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
            }

            public SkinningMode SkinningMode
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    // Calls the extern directly with the owning component's handle and this part's
                    // index.
                    MeshComponent_SetSkinningMode_private(meshComponent.self, partIndex, value);
                }
            }

            /// <summary>
            /// Needed for pool-allocated MeshParts. Do not use this.
            /// </summary>
            public bool MeshDestroyed
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
            }
		}

		/// <summary>
		/// Backing delegate for SceneNodeBound; ConstructNative invokes it right after self is set.
		/// </summary>
		private EventHandler sceneNodeBound;

		/// <summary>
		/// Raised when the mesh gets its native scene node, so that what binds to the node (a
		/// renderer, a collider) can do so once it exists.
		/// </summary>
		public event EventHandler SceneNodeBound { add { sceneNodeBound += value; } remove { sceneNodeBound -= value; } }

		/// <summary>
		/// Adds a part of lines, two indices a line, with a position, normal, tangent and colour for
		/// each vertex.
		/// </summary>
		public void AddLine(Vector3[] positions, Vector3[] normals, Vector3[] tangents, Color32[] colors, int[] indices)
		{
			// Each index pair forms one line. With three positions and indices {0, 1, 1, 2}, that
			// gives two lines sharing vertex 1.
			AddPart(PrimitiveType.IndexedLineList, positions, normals, tangents, colors, indices);
		}

		/// <summary>
		/// Adds a part of triangles, three indices a triangle, with a position, normal, tangent and
		/// colour for each vertex.
		/// </summary>
		public void AddTriangles(Vector3[] positions, Vector3[] normals, Vector3[] tangents, Color32[] colors, int[] indices)
		{
			// Each three indices form one triangle. Four positions with {0, 1, 2, 0, 2, 3} give a
			// quad of two triangles that share the edge from 0 to 2.
			AddPart(PrimitiveType.IndexedTriangleList, positions, normals, tangents, colors, indices);
		}

		/// <summary>
		/// State kept by InitializeAsLinesOrTriangles for GenerateMesh; it is untouched until that
		/// method runs.
		/// </summary>
		private PrimitiveType customPrimitive;
		private List<Vector2> customPositions;
		private List<Vector2> customTexcoords;

		/// <summary>
		/// Keeps a flat mesh of the named primitives ("triangle_list", "line_strip", else lines),
		/// with a 2D position and texture coordinate for each vertex, in order; GenerateMesh builds
		/// it.
		/// </summary>
		public void InitializeAsLinesOrTriangles(string primitive, List<Vector2> positions, List<Vector2> texcoords)
		{
			// Exact, case-sensitive string match. Any other value, null included, falls through to
			// a plain line list, so "Triangle_List" builds lines.
			customPrimitive = primitive == "triangle_list" ? PrimitiveType.IndexedTriangleList
				: primitive == "line_strip" ? PrimitiveType.IndexedLineStripList : PrimitiveType.IndexedLineList;
			// The lists are held by reference, not copied, so changes made to them before
			// GenerateMesh runs are picked up.
			customPositions = positions;
			customTexcoords = texcoords;
		}

		/// <summary>
		/// Builds the kept flat mesh as a part of its own, vertex i at index i; nothing while none
		/// is kept.
		/// </summary>
		public unsafe void GenerateMesh()
		{
			// A null position list means InitializeAsLinesOrTriangles has not run or was given
			// null, so there is nothing to build.
			if (customPositions == null)
				return;
			var positions = new Vector3[customPositions.Count];
			var indices = new int[customPositions.Count];
			for (int i = 0; i < positions.Length; i++)
			{
				// The 2D points are lifted to z = 0, so (3, 4) becomes (3, 4, 0).
				positions[i] = new Vector3(customPositions[i].X, customPositions[i].Y, 0);
				// Identity indices draw the vertices in the order given. Five points as a line
				// strip give indices 0 to 4, four joined segments; six points as a triangle list
				// give triangles (0, 1, 2) and (3, 4, 5).
				indices[i] = i;
			}
			// Snapshot of the texture coordinates, sent with its own length and not matched
			// against the position count.
			var texcoords = customTexcoords.ToArray();
			// Creates a new part on every call, so calling GenerateMesh twice adds two parts
			// rather than replacing the first.
			int part = MeshComponent_CreateMeshPart_private(CachedPointer, customPrimitive, positions.Length, indices.Length, default(GlitchVertexDescriptor), IntPtr.Zero, false, false);
			// fixed pins the three arrays so the garbage collector cannot move them while native
			// code reads through the pointers. An empty array gives a null pointer.
			fixed (Vector3* position = positions)
			fixed (Vector2* texcoord = texcoords)
			fixed (int* index = indices)
			{
				// Both attributes and the indices go to the part index returned above, and sizeof
				// gives the byte size of one element.
				MeshComponent_SetVertexData_private(self, part, (glitch.video.E_VERTEX_ATTRIBUTE)VertexAttributes.Position, (IntPtr)position, positions.Length, sizeof(Vector3), MeshVertexOptions.None);
				MeshComponent_SetVertexData_private(self, part, (glitch.video.E_VERTEX_ATTRIBUTE)VertexAttributes.Texture0, (IntPtr)texcoord, texcoords.Length, sizeof(Vector2), MeshVertexOptions.None);
				MeshComponent_SetIndexData_private(self, part, (IntPtr)index, indices.Length, sizeof(int), MeshIndexOptions.None);
			}
			UpdateBoundingBox();
		}

		private unsafe void AddPart(PrimitiveType primitive, Vector3[] positions, Vector3[] normals, Vector3[] tangents, Color32[] colors, int[] indices)
		{
			// The part's vertex and index capacities come from positions and indices; the normal,
			// tangent and colour arrays are sent with their own lengths below.
			int part = MeshComponent_CreateMeshPart_private(CachedPointer, primitive, positions.Length, indices.Length, default(GlitchVertexDescriptor), IntPtr.Zero, false, false);
			// All five arrays stay pinned until the block ends, which covers every native read. A
			// null array yields a null pointer here rather than an exception.
			fixed (Vector3* position = positions, normal = normals, tangent = tangents)
			fixed (Color32* color = colors)
			fixed (int* index = indices)
			{
				MeshComponent_SetVertexData_private(self, part, (glitch.video.E_VERTEX_ATTRIBUTE)VertexAttributes.Position, (IntPtr)position, positions.Length, sizeof(Vector3), MeshVertexOptions.None);
				MeshComponent_SetVertexData_private(self, part, (glitch.video.E_VERTEX_ATTRIBUTE)VertexAttributes.Normal, (IntPtr)normal, normals.Length, sizeof(Vector3), MeshVertexOptions.None);
				MeshComponent_SetVertexData_private(self, part, (glitch.video.E_VERTEX_ATTRIBUTE)VertexAttributes.Tangent0, (IntPtr)tangent, tangents.Length, sizeof(Vector3), MeshVertexOptions.None);
				MeshComponent_SetVertexData_private(self, part, (glitch.video.E_VERTEX_ATTRIBUTE)VertexAttributes.Color0, (IntPtr)color, colors.Length, sizeof(Color32), MeshVertexOptions.None);
				// Indices go across as 32-bit ints with MeshIndexOptions.None, four writes after
				// the part was created.
				MeshComponent_SetIndexData_private(self, part, (IntPtr)index, indices.Length, sizeof(int), MeshIndexOptions.None);
			}
			// Called after all attributes and indices are written for the new part.
			UpdateBoundingBox();
		}

		[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="MeshComponent_GetBoundingBox")]
		private static extern void MeshComponent_GetBoundingBox(IntPtr self, IntPtr ret);

		/// <summary>
		/// The mesh's local bounding box, as the native mesh keeps it.
		/// </summary>
		public AxisBox3 BoundingBox
		{
			// ret is a stack local, so its address is passed without fixed. Native code writes the
			// box into it, and the struct is returned by value, so callers get a copy.
			get { AxisBox3 ret = default; unsafe { MeshComponent_GetBoundingBox(self, (IntPtr)(&ret)); } return ret; }
		}
	}

}
