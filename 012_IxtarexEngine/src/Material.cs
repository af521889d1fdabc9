/*
 * Wraps a reference-counted native material in a managed class, and reaches every render state,
 * technique and parameter through a P/Invoke call on the pointer held in Handle. Parameters are
 * found by name through GetParameter, which caches MaterialParameter objects that hold native ids.
 * Unknown names get a shared parameter that does nothing. Values can also be kept by name in
 * Parameters and handed on together by UploadParameters, Set or SetValueObject. Strings and value
 * types cross to native as HGlobal copies held in a per-thread ring of eight slots, which frees
 * each copy eight allocations later. A material read from a file is read again when the
 * application's data changes, as long as it has DataChanged handlers; Dispose disposes the
 * resource handle, runs Dispose2 and the Disposing handlers, then gives back the native reference.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Collections;
using Ixtarex.Engine.Graphics;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;

namespace Ixtarex.Engine
{
	public partial class Material : IDisposable, INativeReference
	{
		/// <summary>
		/// Members are numbered from 0 in declared order, and that number crosses to native as the
		/// type argument of Material_AddGlobalParameter_private, so reordering or inserting members
		/// changes what the native side receives for the same name.
		/// </summary>
		public enum EShaderParameterType
		{
			Int = 0,
			Float,
			Vector2,
			Vector3,
			Vector4,
			Matrix4,
			Texture2D,
			Texture2DArray,
			Texture3D,
			TextureCube,
			Color,
			Color32
		}

		private class MetadataHandler
		{
			private Dictionary<string, string> MaterialMetadata;
			private Dictionary<string, Dictionary<string, string>> TechniqueMetadata = new Dictionary<string, Dictionary<string, string>>();
			private Dictionary<string, Dictionary<string, string>> ParameterMetadata = new Dictionary<string, Dictionary<string, string>>();

			public MetadataHandler(string metadata)
			{
			}
		}

		/// <summary>
		/// Stands in for a parameter the material does not have, so callers can set and read
		/// without checking first. Every setter does nothing and every getter gives zero, an empty
		/// array or null. IsValid is false, which is what GetParameter tests to keep it out of its
		/// cache.
		/// </summary>
		internal class NullMaterialParameter : IMaterialParameter
		{
			public bool IsValid { get; } = false;
			/// <summary>
			/// Reports global because it belongs to no material, the same rule MaterialParameter
			/// uses when its material is null.
			/// </summary>
			public bool IsGlobal { get; } = true;
			public void SetValue(int value) { }
			public void SetValue(float value) { }
			public void SetValue(Vector2 value) { }
			public void SetValue(Vector3 value) { }
			public void SetValue(Vector4 value) { }
			public void SetValue(Matrix4 value) { }
			public void SetValue(Color value) { }
			public void SetValue(Color32 value) { }
			public void SetValue(Texture value) { }
			public void SetValue(int[] value) { }
			public void SetValue(float[] value) { }
			public void SetValue(Vector2[] value) { }
			public void SetValue(Vector3[] value) { }
			public void SetValue(Vector4[] value) { }
			public void SetValue(Matrix4[] value) { }
			public void SetValueTexture(IntPtr value) { }
			public int GetInt() { return 0; }
			public float GetFloat() { return 0; }
			public Matrix4 GetMatrix4() { return default(Matrix4); }
			public Texture GetTexture() { return null; }
			public int[] GetIntArray() { return new int[0]; }
			public float[] GetFloatArray() { return new float[0]; }
			public int GetArraySize() { return 0; }
			public int GetValueIntArrayIndex(int index) { return 0; }
			public float GetValueFloatArrayIndex(int index) { return 0; }
			public Type GetValueType() { return null; }
			public string GetMetadata(string key) { return null; }
		}

		/// <summary>
		/// One parameter of one native material, addressed by the id the native side gave for its
		/// name. Every call goes straight to native through EMPTY(), so nothing is cached here
		/// except the last texture set.
		/// </summary>
		private class MaterialParameter : IMaterialParameter
		{
			/// <summary>
			/// A null material makes the parameter global, and EMPTY() then passes a zero pointer
			/// instead of a material handle.
			/// </summary>
			public MaterialParameter(Material material, int id) { this.id = id; this.material = material; }
			private int id;
			private Material material;
			private IntPtr materialHandle;
			private static readonly NullMaterialParameter nullParameter = new NullMaterialParameter();
			/// <summary>
			/// -1 is the id the native lookup returns for an unknown name, as GetParameter tests
			/// before building one of these.
			/// </summary>
			public bool IsValid { get { return id != -1; } }
			public bool IsGlobal { get { return material == null; } }

			public void SetValue(int value) { Material_SetValueInt_private(EMPTY(), id, value); }
			public void SetValue(float value) { Material_SetValueFloat_private(EMPTY(), id, value); }
			public void SetValue(Vector2 value) { Material_SetValueVector2_private(EMPTY(), id, NATIVE(value)); }
			public void SetValue(Vector3 value) { Material_SetValueVector3_private(EMPTY(), id, NATIVE(value)); }
			/// <summary>
			/// Vector4 has no single-value native setter here, so it goes through the protected
			/// helper, which calls the Vector4 array setter with a count of one.
			/// </summary>
			public void SetValue(Vector4 value) { SetValueVector4_private(EMPTY(), id, value); }
			public void SetValue(Color value) { Material_SetValueColor_private(EMPTY(), id, NATIVE(value)); }
			public void SetValue(Color32 value) { Material_SetValueColor32_private(EMPTY(), id, NATIVE(value)); }
			/// <summary>
			/// The texture is remembered so that GetTexture can hand back the same managed object
			/// later, as long as the native side still holds its pointer.
			/// </summary>
			public void SetValue(Texture value) { texture = value; Material_SetValueTexture_private(EMPTY(), id, NATIVE(value)); }

			/// <summary>
			/// The array is copied into a kept native buffer first, so a null array throws in
			/// NATIVE before any native call, and an empty one passes a count of 0.
			/// </summary>
			public void SetValue(int[] value) { Material_SetValueIntArray_private(EMPTY(), id, NATIVE(value), value.Length); }
			public void SetValue(float[] value) { Material_SetValueFloatArray_private(EMPTY(), id, NATIVE(value), value.Length); }
			public void SetValue(Vector2[] value) { Material_SetValueVector2Array_private(EMPTY(), id, NATIVE(value), value.Length); }
			public void SetValue(Vector3[] value) { Material_SetValueVector3Array_private(EMPTY(), id, NATIVE(value), value.Length); }
			public void SetValue(Vector4[] value) { Material_SetValueVector4Array_private(EMPTY(), id, NATIVE(value), value.Length); }

			public void SetValue(Matrix4 value) { Material_SetValueMatrix4_private0(EMPTY(), id, NATIVE(value)); }

			public void SetValue(Matrix4[] value) { Material_SetValueMatrix4Array_private(EMPTY(), id, NATIVE(value), value.Length); }

			/// <summary>
			/// A raw pointer bypasses the remembered texture field, so GetTexture gives null
			/// afterwards unless the pointer happens to match the texture stored by the last
			/// SetValue(Texture).
			/// </summary>
			public void SetValueTexture(IntPtr value) { Material_SetValueTexture_private(EMPTY(), id, value); }

			public int GetInt() { return Material_GetValueInt_private(EMPTY(), id); }
			public float GetFloat() { return Material_GetValueFloat_private(EMPTY(), id); }
			/// <summary>
			/// The native side writes the matrix straight into the stack local through its address,
			/// so no native copy is kept.
			/// </summary>
			public Matrix4 GetMatrix4() { Matrix4 ret; unsafe { Material_GetValueMatrix4_private(EMPTY(), id, (IntPtr)(&ret)); } return ret; }
			/// <summary>
			/// The texture last given to SetValue, while the native material still holds it.
			/// </summary>
			public Texture GetTexture() { return texture != null && ((INativeReference)texture).Self == Material_GetValueTexture_private(EMPTY(), id) ? texture : null; }
			/// <summary>
			/// Gives the element count that GetIntArray and GetFloatArray use to size their buffers
			/// before the native call fills them.
			/// </summary>
			public int GetArraySize() { return Material_GetSizeArray_private(EMPTY(), id); }
			public int GetValueIntArrayIndex(int index) { return Material_GetValueIntArrayIndex_private(EMPTY(), id, index); }
			public float GetValueFloatArrayIndex(int index) { return Material_GetValueFloatArrayIndex_private(EMPTY(), id, index); }

			public int[] GetIntArray()
			{
				// The buffer is sized first because the native side writes into memory allocated
				// on the managed side and takes no length.
				var values = new int[GetArraySize()];
				// fixed pins the array so the collector cannot move it while native code writes.
				// For a size of zero, fixed on an empty array yields a zero pointer, and that is
				// what native receives.
				unsafe { fixed (int* ptr = values) Material_GetValueIntArray_private(EMPTY(), id, (IntPtr)ptr); }
				return values;
			}

			public float[] GetFloatArray()
			{
				var values = new float[GetArraySize()];
				unsafe { fixed (float* ptr = values) Material_GetValueFloatArray_private(EMPTY(), id, (IntPtr)ptr); }
				return values;
			}

			/// <summary>
			/// The managed type that the native value type stands for, or null when the native side
			/// names a type that no setter here takes.
			/// </summary>
			public Type GetValueType() { return null; }

			public string GetMetadata(string key) { return null; }

			/// <summary>
			/// The parameter's own material, or the empty pointer by which the native side reaches
			/// a global parameter.
			/// </summary>
			private IntPtr EMPTY() { return material != null ? material.Handle : IntPtr.Zero; }

			private Texture texture;

			/// <summary>
			/// The single shared null parameter; GetParameter returns this same instance for every
			/// unknown name and never caches it.
			/// </summary>
			public static NullMaterialParameter NullParameter { get { return nullParameter; } }
		}

		/// <summary>
		/// A named switch in the material's techniques, bound to the native modifier id that
		/// matches its name. The material builds one for each native modifier in InitModifiers;
		/// callers may also build one from a renderer and name it afterwards.
		/// </summary>
		public class TechniqueModifier
		{
			/// <summary>
			/// The id is looked up once here, so a name that the material does not know keeps
			/// whatever id the native lookup returned.
			/// </summary>
			internal TechniqueModifier(Material material, string name) { this.material = material; this.Name = name; this.materialHandle = material.Handle; modifierId = Material_GetTechniqueModifierId_private(materialHandle, NATIVE(name)); }
			/// <summary>
			/// A modifier of the material the renderer draws with, named afterwards.
			/// </summary>
			public TechniqueModifier(MeshRendererComponent renderer) { this.material = renderer?.Material; this.materialHandle = material?.Handle ?? IntPtr.Zero; }
			/// <summary>
			/// Naming a modifier of a material binds it to the material's modifier of that name.
			/// </summary>
			public string Name { get { return name; } set { name = value; if (materialHandle != IntPtr.Zero) modifierId = Material_GetTechniqueModifierId_private(materialHandle, NATIVE(value)); } }
			/// <summary>
			/// The modifier's parameters are its material's.
			/// </summary>
			public void SetParam(string parameterName, object value) { material?.Set(parameterName, value); }
			/// <summary>
			/// Returns null, not the null parameter, when the modifier has no material, for
			/// instance when it was built from a null renderer.
			/// </summary>
			public IMaterialParameter GetParam(string parameterName) { return material?.GetParameter(parameterName); }
			private Material material;
			/// <summary>
			/// Write-only and sent on every set. It uses the handle captured at construction, not
			/// the material's current Handle.
			/// </summary>
			public bool Enabled { set { Material_SetTechniqueModifierEnabled_private(materialHandle, modifierId, value); } }
			private string name;
			private IntPtr materialHandle;
			/// <summary>
			/// Left at 0 by the renderer constructor until Name is set on a modifier whose handle
			/// is nonzero.
			/// </summary>
			private Int32 modifierId;
		}

		private bool autoRelease;
		private string[] fileNames;
		private ResourceHandle resourceHandle;
		/// <summary>
		/// Either a dictionary of this material's own modifiers or the shared empty one. It stays
		/// null for wrappers made by the copy constructor or the protected pointer constructor,
		/// since neither calls InitModifiers.
		/// </summary>
		private Dictionary<string, TechniqueModifier> techniqueModifiers;
		/// <summary>
		/// Shared by every material that has no modifiers, so it must never be added to;
		/// TechniqueModifiers hands it out only as a read-only dictionary.
		/// </summary>
		private static readonly Dictionary<string, TechniqueModifier> emptyModifiers = new Dictionary<string, TechniqueModifier>();
		private static Dictionary<string, MetadataHandler> allMetadataPerFile;
		private static Func<string, MetadataHandler> metadataHandlerGenerator;
		private static Dictionary<string, IMaterialParameter> globalParameters;
		private string name;
		/// <summary>
		/// Keyed by file name and filled on first request through the factory set up in the static
		/// constructor.
		/// </summary>
		private static ConcurrentCache<string, string[]> shaderNamesPerFile;
		protected MaterialUserData userData;
		private IntPtr nativeHandle;
		private bool autoDestroy;

		/// <summary>
		/// Passed as the destructor to ResourceHandle.Create in every constructor path that creates
		/// a resource handle.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_Destruct(IntPtr self);

		#region internal

		#region Name, FileName

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr Material_GetName_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetName_private(IntPtr material, IntPtr name);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr Material_GetFileName_private(IntPtr material);
		#endregion

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern UInt32 Material_GetRendererUniqueID_private(IntPtr material);

		#region Parameter setValue
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetValueInt_private(IntPtr material, Int32 id, Int32 value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetValueFloat_private(IntPtr material, Int32 id, Single value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetValueVector2_private(IntPtr material, Int32 id, IntPtr value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetValueVector3_private(IntPtr material, Int32 id, IntPtr value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetValueMatrix4_private(IntPtr material, Int32 id, IntPtr value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetValueColor_private(IntPtr material, Int32 id, IntPtr value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetValueColor32_private(IntPtr material, Int32 id, IntPtr value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetValueIntArray_private(IntPtr material, Int32 id, IntPtr value, Int32 count);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetValueFloatArray_private(IntPtr material, Int32 id, IntPtr value, Int32 count);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetValueVector2Array_private(IntPtr material, Int32 id, IntPtr value, Int32 count);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetValueVector3Array_private(IntPtr material, Int32 id, IntPtr value, Int32 count);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetValueVector4Array_private(IntPtr material, Int32 id, IntPtr value, Int32 count);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetValueMatrix4_private0(IntPtr material, Int32 id, IntPtr value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetValueMatrix4Array_private(IntPtr material, Int32 id, IntPtr value, Int32 count);
		#endregion Parameter setValue

		#region Parameter getValue
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Int32 Material_GetValueInt_private(IntPtr material, int id);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Single Material_GetValueFloat_private(IntPtr material, int id);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_GetValueVector2_private(IntPtr material, Int32 id, IntPtr ret);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_GetValueVector3_private(IntPtr material, Int32 id, IntPtr ret);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_GetValueMatrix4_private(IntPtr material, Int32 id, IntPtr ret);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_GetValueColor_private(IntPtr material, Int32 id, IntPtr ret);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_GetValueColor32_private(IntPtr material, Int32 id, IntPtr ret);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetValueTexture_private(IntPtr material, Int32 id, IntPtr texture);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr Material_GetValueTexture_private(IntPtr material, int id);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Int32 Material_GetSizeArray_private(IntPtr material, Int32 id);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Int32 Material_GetValueIntArrayIndex_private(IntPtr material, Int32 id, Int32 index);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Single Material_GetValueFloatArrayIndex_private(IntPtr material, Int32 id, Int32 index);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_GetValueVector2ArrayIndex_private(IntPtr material, Int32 id, Int32 index, IntPtr ret);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_GetValueVector3ArrayIndex_private(IntPtr material, Int32 id, Int32 index, IntPtr ret);

		//          c# side allocation
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Int32 Material_GetValueIntArray_private(IntPtr material, Int32 id, IntPtr array);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Int32 Material_GetValueFloatArray_private(IntPtr material, Int32 id, IntPtr array);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Int32 Material_GetValueVector2Array_private(IntPtr material, Int32 id, IntPtr array);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Int32 Material_GetValueVector3Array_private(IntPtr material, Int32 id, IntPtr array);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Int32 Material_GetValueVector4Array_private(IntPtr material, Int32 id, IntPtr array);
		#endregion Parameter getValue

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_AddRef(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_Release(IntPtr material);
		/// <summary>
		/// Returns the native value-type enumeration for a parameter id.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern glitch.video.E_SHADER_PARAMETER_VALUE_TYPE Material_GetValueType_private(IntPtr material, int id);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Int32 Material_GetParameterCount_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr Material_GetParameterName_private(IntPtr material, Int32 id);

		#region Techniques
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Int32 Material_GetTechniqueParameterCount_private(IntPtr material, Int32 technique);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Int32 Material_GetTechniqueParameter_private(IntPtr material, Int32 technique, Int32 index);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Int32 Material_GetTechniqueCount_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Int32 Material_GetTechniqueId_private(IntPtr material, IntPtr name);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr Material_GetTechniqueName_private(IntPtr material, Int32 id);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr Material_GetEffectiveTechniqueName_private(IntPtr material, Int32 id);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetCurrentTechnique_private(IntPtr material, Int32 id);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Int32 Material_GetCurrentTechnique_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Int32 Material_GetEffectiveTechnique_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Int32 Material_GetTechniqueModifierCount_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Int32 Material_GetTechniqueModifierId_private(IntPtr material, IntPtr name);
		/// <summary>
		/// UnmanagedType.U1 marshals the bool as one byte, matching a native one-byte bool rather
		/// than a four-byte one.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetTechniqueModifierEnabled_private(IntPtr material, Int32 id, [MarshalAs(UnmanagedType.U1)] bool enabled);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool Material_GetTechniqueModifierEnabled_private(IntPtr material, Int32 id);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr Material_GetTechniqueModifierName_private(IntPtr material, Int32 id);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool Material_HasTechniqueShaderCompiled_private(IntPtr material, int id);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Int32 Material_GetParameterId_private(IntPtr material, IntPtr name);

		#endregion

		#region Global parameters

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int Material_GetGlobalParameterId_private(IntPtr name);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_RemoveGlobalParameter_private(int id);
		/// <summary>
		/// Registers a global parameter by name, element type and count.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int Material_AddGlobalParameter_private(IntPtr name, EShaderParameterType type, int count);

		#endregion

		#region Static functions
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr Material_CreateDefaultMaterial_private(glitch.video.E_MATERIAL_TYPE materialType);
		/// <summary>
		/// Takes the file name as an ANSI string pointer made by NATIVE(string).
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr Material_CreateMaterialFromFile_private(IntPtr fileName);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr Material_CreateMaterialClone_private(IntPtr material);
		#endregion

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr Material_GetTechniqueLastLog_private(IntPtr material, Int32 id);
		/// <summary>
		/// Returns the shader names of a material file as one semicolon-separated string, which the
		/// static constructor splits.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr Material_GetMaterialShaders_private(IntPtr fileName);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr Material_GetMetadata_private(IntPtr fileName);
		#endregion

		#region States

		#region Blend
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool Material_GetBlendEnabled_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetBlendEnabled_private(IntPtr material, [MarshalAs(UnmanagedType.U1)] bool value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Blend Material_GetSourceBlend_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetSourceBlend_private(IntPtr material, Blend value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Blend Material_GetDestBlend_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetDestBlend_private(IntPtr material, Blend value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern BlendFunction Material_GetBlendFunction_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetBlendFunction_private(IntPtr material, BlendFunction value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern CullMode Material_GetCullMode_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetCullMode_private(IntPtr material, CullMode value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool Material_GetDepthTestEnabled_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetDepthTestEnabled_private(IntPtr material, [MarshalAs(UnmanagedType.U1)] bool value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool Material_GetDepthWriteEnabled_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetDepthWriteEnabled_private(IntPtr material, [MarshalAs(UnmanagedType.U1)] bool value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern CompareFunction Material_GetDepthFunction_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetDepthFunction_private(IntPtr material, CompareFunction value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern PolygonMode Material_GetPolygonMode_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetPolygonMode_private(IntPtr material, PolygonMode value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern DepthOffset Material_GetDepthOffset_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetDepthOffset_private(IntPtr material, DepthOffset value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float Material_GetLineWidth_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetLineWidth_private(IntPtr material, float value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float Material_GetPointSize_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetPointSize_private(IntPtr material, float value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool Material_GetStencilTestEnabled_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetStencilTestEnabled_private(IntPtr material, [MarshalAs(UnmanagedType.U1)] bool value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetStencilFunc_private(IntPtr material, CompareFunction value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern CompareFunction Material_GetStencilFunc_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetStencilFuncRef_private(IntPtr material, int value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int Material_GetStencilFuncRef_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetStencilFuncMask_private(IntPtr material, int value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int Material_GetStencilFuncMask_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetStencilOpFail_private(IntPtr material, StencilOperation value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern StencilOperation Material_GetStencilOpFail_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetStencilOpZFail_private(IntPtr material, StencilOperation value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern StencilOperation Material_GetStencilOpZFail_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetStencilOpZPass_private(IntPtr material, StencilOperation value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern StencilOperation Material_GetStencilOpZPass_private(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_SetStencilMask_private(IntPtr material, int value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int Material_GetStencilMask_private(IntPtr material);
		#endregion

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Material_CopyFrom_private(IntPtr material, IntPtr otherMaterial);

		#region override CreateGlitchMaterial
		//Internal c++ functions
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern UInt32 Material_GetRendererHashCode(IntPtr material);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Int32 Material_Compare(IntPtr left, IntPtr right);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr Material_GetUserData(IntPtr material);
		#endregion

		#endregion

		#region Diagnostic
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr Material_CreateDiagnosticMaterial_private(IntPtr matRendererName, IntPtr color, [MarshalAs(UnmanagedType.U1)] bool wireframe);
		#endregion



		#region Material renderer
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr Material_CreateMaterialRendererFromShaders_private(IntPtr matRendererName, IntPtr vertexShaderFilename, IntPtr fragmentShaderFilename, [MarshalAs(UnmanagedType.U1)] bool unique);
		#endregion

		/// <summary>
		/// Wraps the same native material as the source and takes an extra reference on it, so each
		/// wrapper releases only its own. A null source, or one whose Handle is zero, gives a
		/// wrapper with a zero Handle and no resource handle. Dispose on such a wrapper skips both
		/// the resource handle and the release.
		/// </summary>
		/// <summary>
		/// A new material of the native default kind.
		/// </summary>
		public Material()
		{
			// default(...) passes the enum's zero value as the material type.
			InitSelf(Material_CreateDefaultMaterial_private(default(glitch.video.E_MATERIAL_TYPE)));
			InitModifiers();
		}

		/// <summary>
		/// The material that the file of that name describes.
		/// </summary>
		public Material(string fileName)
		{
			// The file name is kept so that InitAfterResourceUnload can read the material again.
			// Only the first entry is ever used.
			fileNames = new[] { fileName };
			InitSelf(Material_CreateMaterialFromFile_private(NATIVE(fileName)));
			InitModifiers();
		}

		/// <summary>
		/// After the data files changed, a material read from a file is read again; its parameter
		/// ids may have changed, so they are looked up anew and the kept values handed on again.
		/// </summary>
		private void InitAfterResourceUnload()
		{
			// Only materials built from a file are read again; every material still signals its
			// DataChanged handlers below.
			if (fileNames != null && fileNames.Length > 0)
			{
				// The old native reference is given back before the new one is stored, since
				// InitSelf overwrites Handle without releasing.
				CloseHandle();
				InitSelf(Material_CreateMaterialFromFile_private(NATIVE(fileNames[0])));
				// Modifiers are rebuilt because the old ones hold the released handle and their
				// old ids.
				InitModifiers();
				// Cached MaterialParameter objects hold the old material's ids, so the cache is
				// dropped and GetParameter looks each name up again on the new material.
				parameters = null;
				// Marking every kept value as changed makes the following upload send all of them,
				// not only those changed since the last upload, because the new native material
				// starts without them.
				parameterValues?.MarkChanged();
				// Must come after InitSelf, since uploading sets values on the new Handle.
				UploadParameters();
			}
			// Runs for every material with handlers, whether or not it was read again.
			dataChanged?.Invoke();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Material(Material material)
		{
			// A null source, or a source that holds no native material, leaves this wrapper empty.
			if (material == null || material.Handle == IntPtr.Zero)
				return;
			// Each wrapper owns one reference, so disposing either wrapper releases only its own
			// and leaves the other usable.
			Material_AddRef(material.Handle);
			Handle = material.Handle;
			autoRelease = true;
			// The modifier dictionary and file names are not copied, so TechniqueModifiers is null
			// on this wrapper and a data change does not read it again.
			resourceHandle = ResourceHandle.Create(this, Material_Destruct);
		}

		/// <summary>
		/// Adds a reference that Dispose does not give back, because Dispose releases once; pair
		/// each Grab with Release(Handle).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Grab() { Material_AddRef(Handle); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitModifiers()
		{
			// A count of zero or below takes the shared empty dictionary, so no allocation is made
			// per material.
			Int32 count = Material_GetTechniqueModifierCount_private(Handle);
			if (count <= 0)
			{
				techniqueModifiers = emptyModifiers;
				return;
			}
			techniqueModifiers = new Dictionary<string, TechniqueModifier>(count);
			// Walks the modifier indices from last to first. Add throws ArgumentException if two
			// native modifiers report the same name.
			for (var i = count - 1; i >= 0; i--)
			{
				var ptrModifierName = Material_GetTechniqueModifierName_private(Handle, i);
				var modifierName = STRING(ptrModifierName);
				// The modifier's constructor asks native for the id by name again rather than
				// using the index i.
				techniqueModifiers.Add(modifierName, new TechniqueModifier(this, modifierName));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetMaterialStates_protected(MaterialStates states) { }

		#region states
		private bool BlendEnabled { set { Material_SetBlendEnabled_private(Handle, value); } }
		private Blend SourceBlend { set { Material_SetSourceBlend_private(Handle, value); } }
		private Blend DestBlend { set { Material_SetDestBlend_private(Handle, value); } }
		private BlendFunction BlendFunction { set { Material_SetBlendFunction_private(Handle, value); } }

		/// <summary>
		/// Each state property reads and writes the native material directly on every access;
		/// nothing is cached on the managed side.
		/// </summary>
		public CullMode CullMode { get { return Material_GetCullMode_private(Handle); } set { Material_SetCullMode_private(Handle, value); } }
		public bool DepthTestEnabled { get { return Material_GetDepthTestEnabled_private(Handle); } set { Material_SetDepthTestEnabled_private(Handle, value); } }
		public bool DepthWriteEnabled { get { return Material_GetDepthWriteEnabled_private(Handle); } set { Material_SetDepthWriteEnabled_private(Handle, value); } }
		public CompareFunction DepthFunction { get { return Material_GetDepthFunction_private(Handle); } set { Material_SetDepthFunction_private(Handle, value); } }
		public PolygonMode PolygonMode { get { return Material_GetPolygonMode_private(Handle); } set { Material_SetPolygonMode_private(Handle, value); } }
		public DepthOffset DepthOffset { get { return Material_GetDepthOffset_private(Handle); } set { Material_SetDepthOffset_private(Handle, value); } }
		public float LineWidth { get { return Material_GetLineWidth_private(Handle); } set { Material_SetLineWidth_private(Handle, value); } }
		public float PointSize { get { return Material_GetPointSize_private(Handle); } set { Material_SetPointSize_private(Handle, value); } }

		private bool StencilTestEnabled { set { Material_SetStencilTestEnabled_private(Handle, value); } }
		private CompareFunction StencilFunc { set { Material_SetStencilFunc_private(Handle, value); } }
		private int StencilFuncRef { set { Material_SetStencilFuncRef_private(Handle, value); } }
		private int StencilFuncMask { set { Material_SetStencilFuncMask_private(Handle, value); } }
		private StencilOperation StencilOpFail { set { Material_SetStencilOpFail_private(Handle, value); } }
		private StencilOperation StencilOpZFail { set { Material_SetStencilOpZFail_private(Handle, value); } }
		private StencilOperation StencilOpZPass { set { Material_SetStencilOpZPass_private(Handle, value); } }
		private int StencilMask { set { Material_SetStencilMask_private(Handle, value); } }

		//Two-in-one states
		public BlendMode BlendMode
		{
			// Setting a blend mode always switches blending on as well, so the blend can only be
			// turned off through the native state, not through this property.
			set
			{
				// Blending is enabled before the factors and the function are set.
				Material_SetBlendEnabled_private(Handle, true);
				Material_SetSourceBlend_private(Handle, value.sourceBlend);
				Material_SetDestBlend_private(Handle, value.destBlend);
				Material_SetBlendFunction_private(Handle, value.function);
			}
		}

		public StencilMode Stencil
		{
			// As with BlendMode, setting a stencil mode always enables the stencil test before
			// applying the mode's function, reference, masks and operations.
			set
			{
				Material_SetStencilTestEnabled_private(Handle, true);
				Material_SetStencilFunc_private(Handle, value.testFunction);
				// The reference value and both masks are cast to int, the type the native setters
				// take.
				Material_SetStencilFuncRef_private(Handle, (int)value.value);
				Material_SetStencilFuncMask_private(Handle, (int)value.testMask);
				Material_SetStencilOpFail_private(Handle, value.testFailOperation);
				Material_SetStencilOpZFail_private(Handle, value.depthFailOperation);
				Material_SetStencilOpZPass_private(Handle, value.depthPassOperation);
				Material_SetStencilMask_private(Handle, (int)value.writeMask);
			}
		}
		#endregion

		/// <summary>
		/// Asked of native on every read.
		/// </summary>
		public UInt32 RendererHashCode { get { return Material_GetRendererHashCode(Handle); } }
		
		/// <summary>
		/// Wraps an existing native pointer and takes a reference of its own, so the caller keeps
		/// its own reference too. The wrapper has no modifiers and no file name.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected Material(IntPtr glitchMaterial, bool autoRelease)
		{
			// The pointer is passed to AddRef without a check, so a zero pointer goes to native as
			// is.
			Material_AddRef(glitchMaterial);
			Handle = glitchMaterial;
			this.autoRelease = autoRelease;
			resourceHandle = ResourceHandle.Create(this, Material_Destruct);
		}

		/// <summary>
		/// The source material must not be null, because its Handle is read before the native call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyFrom(Material otherMaterial) { Material_CopyFrom_private(Handle, otherMaterial.Handle); }

		/// <summary>
		/// -1 is passed in place of a technique id, as in every member here named for the current
		/// technique.
		/// </summary>
		public bool HasCurrentTechniqueShaderCompiled { get { return Material_HasTechniqueShaderCompiled_private(Handle, -1); } }

		public string CurrentTechniqueLastLog { get { return STRING(Material_GetTechniqueLastLog_private(Handle, -1)); } }

		public IEnumerable<string> Techniques
		{
			// Lazy: the count is read once when enumeration starts, and each name then costs one
			// native call. For a count of 3 the names of techniques 0, 1 and 2 are yielded in that
			// order.
			get { for (int i = 0, count = Material_GetTechniqueCount_private(Handle); i < count; i++) yield return STRING(Material_GetTechniqueName_private(Handle, i)); }
		}
		/// <summary>
		/// Null on wrappers made by the copy constructor or the protected pointer constructor.
		/// </summary>
		public IReadOnlyDictionary<string, TechniqueModifier> TechniqueModifiers { get { return techniqueModifiers; } }

		public string CurrentTechnique
		{
			// The name is turned into an id by native before the switch. The id is passed on as
			// returned, even for an unknown name.
			set { Material_SetCurrentTechnique_private(Handle, Material_GetTechniqueId_private(Handle, NATIVE(value))); }
		}

		/// <summary>
		/// Draws the material with the named shader (technique) of its effect; none named keeps the
		/// current one.
		/// </summary>
		public void LoadShader(string shader)
		{
			// A null or empty name leaves the current technique as it is instead of looking up an
			// empty name.
			if (!string.IsNullOrEmpty(shader))
				CurrentTechnique = shader;
		}
		/// <summary>
		/// Uses -1 in place of an id, like the other current-technique members.
		/// </summary>
		public string EffectiveTechnique { get { return STRING(Material_GetEffectiveTechniqueName_private(Handle, -1)); } }

		/// <summary>
		/// The application's data-change event arrives here and triggers the reload.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GameApplication_DataChanged(object sender, GameApplication.DataChangedEventArgs e) { InitAfterResourceUnload(); }

		public event Action DataChanged
		{
			add
			{
				// True when there are no handlers yet, so the material joins the application event
				// only once, for its first handler.
				bool needsNoInit = dataChanged == null;
				dataChanged += value;
				// While subscribed, the application's event holds a delegate to this material,
				// which keeps the material reachable.
				if (needsNoInit)
					GameApplication.Instance.DataChanged += GameApplication_DataChanged;
			}

			remove
			{
				dataChanged -= value;
				// The material leaves the application event once its last handler is removed, so
				// later data changes no longer reread it.
				if (dataChanged == null)
					GameApplication.Instance.DataChanged -= GameApplication_DataChanged;
			}
		}
		/// <summary>
		/// Backing delegate for DataChanged; it is null whenever no handler is attached, which the
		/// add and remove accessors test.
		/// </summary>
		private event Action dataChanged;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RemoveGlobalParameter(string name)
		{
			// The name is copied into a kept native string; the id it resolves to is passed to the
			// removal as returned.
			var nativeString = NATIVE(name);
			Int32 id = Material_GetGlobalParameterId_private(nativeString);
			Material_RemoveGlobalParameter_private(id);
		}

		public string Name
		{
			get { return STRING(Material_GetName_private(Handle)); }
			set { Material_SetName_private(Handle, NATIVE(value)); }
		}

		public string FileName
		{
			get { return STRING(Material_GetFileName_private(Handle)); }
		}

		public IEnumerable<string> ShaderNames
		{
			// Each file's list is fetched from native only on the first request for that file
			// name; later requests read the cached array.
			get { return shaderNamesPerFile[FileName]; }
		}

		public void SetTechniqueModifierEnabled(string name, bool enabled)
		{
			// The modifier is looked up by name on every call instead of through
			// TechniqueModifiers, so this also works on wrappers that have no modifier dictionary.
			var nativeString = NATIVE(name);
			Int32 modifierId = Material_GetTechniqueModifierId_private(Handle, nativeString);
			// A name the material does not know gives -1 and nothing is sent.
			if (modifierId != -1)
				Material_SetTechniqueModifierEnabled_private(Handle, modifierId, enabled);
		}

		/// <summary>
		/// A new wrapper over Handle on every read.
		/// </summary>
		public MaterialUserData UserData { get { return new MaterialUserData(Handle); } }


		[TemplateIgnore(true)]
		private IntPtr self;

		/// <summary>
		/// Only the constructors, InitSelf and CloseHandle change the pointer. Zero means the
		/// wrapper holds no native material, which IsValid reports.
		/// </summary>
		public IntPtr Handle { [MethodImpl(MethodImplOptions.NoInlining)] get { return self; } [MethodImpl(MethodImplOptions.NoInlining)] private set { self = value; } }
		[TemplateIgnore(true)]
		IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get { return Handle; } }

		/// <summary>
		/// Handlers run once, at the end of the first Dispose, and only when disposing is true.
		/// </summary>
		protected event Action Disposing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { disposeAction += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { disposeAction -= value; }
		}
		/// <summary>
		/// Backing delegate for Disposing.
		/// </summary>
		Action disposeAction;

		/// <summary>
		/// Stores a pointer as it comes from a native create call and adds no reference. A new
		/// resource handle replaces the old one without disposing it.
		/// </summary>
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			Handle = _self;
			this.autoDestroy = autoDestroy;
			resourceHandle = ResourceHandle.Create(this, Material_Destruct);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			// Makes a second Dispose harmless for the native side: after the first call Handle is
			// zero and no second release happens.
			if (Handle == IntPtr.Zero)
				return;
			// Gives back exactly one reference, the one this wrapper owns.
			Material_Release(Handle);
			Handle = IntPtr.Zero;
		}

		#region IDisposable Support
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			// The explicit interface method calls the public Dispose and also suppresses
			// finalization, which the public Dispose does not do.
			Dispose();
			GC.SuppressFinalize(this);	// Finalize not overriden using SuppressFinalize to optimize 
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Managed clean-up runs before the native reference is given back, so Dispose2
			// overrides and Disposing handlers still see a valid Handle.
			OnDispose(true);
			CloseHandle();
		}
		private bool disposed;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnDispose(bool disposing)
		{
			// Guards the resource handle, Dispose2 and the handlers against running twice.
			// CloseHandle has its own guard on a zero Handle.
			if (disposed)
				return;
			// The resource handle is disposed only on the disposing path.
			if (disposing)
				resourceHandle?.Dispose();
			// Subclasses free their own state here. disposed is set only after this returns, so an
			// exception lets a later Dispose try again.
			Dispose2(disposing);
			disposed = true;
			// Handlers run after disposed is set.
			if (disposing && disposeAction != null)
				disposeAction();
		}

		/// <summary>
		/// Override point for subclasses; the base does nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing) { }
		#endregion

		#region internal
		[MethodImpl(MethodImplOptions.NoInlining)]
		static Material()
		{
			// Runs once before the first use of Material, so the per-file caches exist before any
			// instance asks for shader names.
			allMetadataPerFile = new Dictionary<string, MetadataHandler>();
			// The native side lists a file's shaders in one string, separated by semicolons.
			shaderNamesPerFile = new ConcurrentCache<string, string[]>(fileName =>
				(STRING(Material_GetMaterialShaders_private(NATIVE(fileName))) ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
		}

		private static bool cacheParameters;
		/// <summary>
		/// Filled lazily by GetParameter with valid parameters only, and cleared when the material
		/// is read again because the ids change.
		/// </summary>
		private Dictionary<string, IMaterialParameter> parameters;
		/// <summary>
		/// Created on first access to Parameters. While it is null, UploadParameters has nothing to
		/// send and a reread marks nothing as changed.
		/// </summary>
		private MaterialParameterValues parameterValues;

		/// <summary>
		/// The parameter of this material by that name, or the null parameter (IsValid false) when
		/// the material has none. Parameters found are kept, so a name is looked up once.
		/// </summary>
		public IMaterialParameter GetParameter(string name)
		{
			// Only valid parameters are ever stored, so a hit needs no native call.
			if (parameters != null && parameters.TryGetValue(name, out var parameter))
				return parameter;

			// The native lookup returns -1 for a name the material does not have.
			var id = Material_GetParameterId_private(Handle, NATIVE(name));
			// For example, an unknown name gives id -1 and returns the shared null parameter; a
			// name with id 4 gives a new MaterialParameter bound to this material and id 4.
			parameter = id == -1 ? (IMaterialParameter)MaterialParameter.NullParameter : new MaterialParameter(this, id);
			// The null parameter is not cached, so asking again for a missing name asks native
			// again. A name added by a reload can therefore be found later.
			if (parameter.IsValid)
				(parameters ?? (parameters = new Dictionary<string, IMaterialParameter>()))[name] = parameter;
			return parameter;
		}

		/// <summary>
		/// The texture of the material's DiffuseTexture parameter.
		/// </summary>
		public Texture DiffuseTexture
		{
			// Goes through GetParameter, so a material without the parameter gives null.
			get { return GetParameter("DiffuseTexture").GetTexture(); }
			set { GetParameter("DiffuseTexture").SetValue(value); }
		}

		/// <summary>
		/// The texture of the material's BumpTexture parameter.
		/// </summary>
		public Texture BumpTexture
		{
			get { return GetParameter("BumpTexture").GetTexture(); }
			set { GetParameter("BumpTexture").SetValue(value); }
		}

		/// <summary>
		/// The material's Color parameter; the value set last is kept with the other values by name.
		/// </summary>
		public Color Color
		{
			// Reads the kept value, not the native one. If the kept value is not a Color, for
			// example because Color was never set, the result is default(Color).
			get { object value = Parameters["Color"].Value; return value is Color ? (Color)value : default(Color); }
			// The kept value is updated first and then sent at once through SetValueObject. If the
			// material has no Color parameter, the null parameter takes the call.
			set { Parameters["Color"].Value = value; SetValueObject(GetParameter("Color"), value); }
		}

		private static Material clearMaterial;

		/// <summary>
		/// The material render targets clear with (a blit that draws nothing but the clear colour),
		/// shared by all of them and made when first asked for.
		/// </summary>
		public static Material ClearMaterial
		{
			// Made on first read and shared from then on.
			get { return clearMaterial ?? (clearMaterial = new Material()); }
		}

		/// <summary>
		/// Values kept by name until UploadParameters hands them to the native material.
		/// </summary>
		public MaterialParameterValues Parameters { get { return parameterValues ?? (parameterValues = new MaterialParameterValues(this)); } }

		/// <summary>
		/// Hands every kept value that changed since the last upload to its parameter.
		/// </summary>
		public void UploadParameters()
		{
			// No upload happens until Parameters has been touched once.
			if (parameterValues != null)
				parameterValues.Upload();
		}

		/// <summary>
		/// Keeps the value and hands it to the parameter at once.
		/// </summary>
		public void Set(string name, object value)
		{
			// Keeps the value under its name first, so a later reread can upload it again.
			Parameters[name].Value = value;
			// The upload sends every kept value that changed, so other values that are still
			// pending go out with this one.
			Parameters.Upload();
		}

		/// <summary>
		/// A shader define is switched through the technique modifier of the same name.
		/// </summary>
		public void SetDefine(string name, bool enabled)
		{
			// Equivalent to SetTechniqueModifierEnabled, so an unknown define name is ignored.
			SetTechniqueModifierEnabled(name, enabled);
		}

		/// <summary>
		/// False for an empty copy and after Dispose, because CloseHandle zeroes Handle.
		/// </summary>
		public bool IsValid { get { return Handle != IntPtr.Zero; } }

		/// <summary>
		/// Sets the parameter of that id, as the native material numbers them.
		/// </summary>
		public void SetShaderParameter(int id, float value)
		{
			// The id goes to native unchecked and no name lookup takes place.
			Material_SetValueFloat_private(Handle, id, value);
		}

		/// <summary>
		/// Hands a kept value to its parameter through the setter of the value's type.
		/// </summary>
		internal static void SetValueObject(IMaterialParameter parameter, object value)
		{
			// Null when the parameter is the null parameter or some other implementation. The
			// vector and colour cases below then do nothing, while the other cases go through the
			// interface.
			var materialParameter = parameter as MaterialParameter;
			switch (value)
			{
				case int v: parameter.SetValue(v); break;
				case float v: parameter.SetValue(v); break;
				// A bool becomes an int: true is sent as 1 and false as 0.
				case bool v: parameter.SetValue(v ? 1 : 0); break;
				case Matrix4 v: parameter.SetValue(v); break;
				case Texture v: parameter.SetValue(v); break;
				case int[] v: parameter.SetValue(v); break;
				case float[] v: parameter.SetValue(v); break;
				case Matrix4[] v: parameter.SetValue(v); break;
				// These types are set only through MaterialParameter, whose setters take them
				// directly.
				case Vector2 v: materialParameter?.SetValue(v); break;
				case Vector3 v: materialParameter?.SetValue(v); break;
				case Vector4 v: materialParameter?.SetValue(v); break;
				case Color v: materialParameter?.SetValue(v); break;
				case Color32 v: materialParameter?.SetValue(v); break;
				case Vector2[] v: materialParameter?.SetValue(v); break;
				case Vector3[] v: materialParameter?.SetValue(v); break;
				case Vector4[] v: materialParameter?.SetValue(v); break;
				// A null value matches no case and throws with the word null in the message; an
				// unlisted type throws with its type name.
				default: throw new ArgumentException("No material parameter takes a " + (value == null ? "null" : value.GetType().Name) + ".", nameof(value));
			}
		}

		#region marshalling
		/// <summary>
		/// Native copies of the last values handed to native calls. Each native call takes at most a
		/// few pointers and uses them only while it runs, so a copy is freed once eight newer ones
		/// have been made on the same thread.
		/// </summary>
		[ThreadStatic]
		private static IntPtr[] nativeCopies;
		/// <summary>
		/// Each thread has its own counter and ring, so copies made on one thread are never freed
		/// by another.
		/// </summary>
		[ThreadStatic]
		private static int nextNativeCopy;

		/// <summary>
		/// Records a new native copy and frees the one it replaces, so at most eight copies stay
		/// alive per thread.
		/// </summary>
		private static IntPtr Keep(IntPtr copy)
		{
			if (nativeCopies == null)
				nativeCopies = new IntPtr[8];
			// Picks the slot round-robin. For example, counters 0 to 7 fill slots 0 to 7, and the
			// ninth call (counter 8) takes slot 8 % 8 = 0, freeing the first copy.
			var slot = nextNativeCopy++ % nativeCopies.Length;
			// Slots start at zero, so nothing is freed until a slot is reused.
			if (nativeCopies[slot] != IntPtr.Zero)
				Marshal.FreeHGlobal(nativeCopies[slot]);
			nativeCopies[slot] = copy;
			return copy;
		}

		/// <summary>
		/// A null string becomes a zero pointer and takes no ring slot. Otherwise the text is
		/// copied as ANSI and kept until eight newer copies are made on this thread.
		/// </summary>
		private static IntPtr NATIVE(string value) { return value == null ? IntPtr.Zero : Keep(Marshal.StringToHGlobalAnsi(value)); }

		/// <summary>
		/// A texture passes its own native pointer and is not copied, so it takes no ring slot.
		/// </summary>
		private static IntPtr NATIVE(Texture value) { return value == null ? IntPtr.Zero : ((INativeReference)value).Self; }

		/// <summary>
		/// Copies one unmanaged value into fresh native memory of exactly its size, and that
		/// pointer is passed to the native setter.
		/// </summary>
		private static unsafe IntPtr NATIVE<T>(T value) where T : unmanaged
		{
			// The copy is registered in the ring before being written; it stays valid for the call
			// because at most one copy is made per value.
			var copy = Keep(Marshal.AllocHGlobal(sizeof(T)));
			*(T*)copy = value;
			return copy;
		}

		private static unsafe IntPtr NATIVE<T>(T[] value) where T : unmanaged
		{
			// Allocates at least one byte so that an empty array still gets a valid pointer. For
			// example, three Vector3 values of 12 bytes each take 36 bytes, and an empty array
			// takes 1.
			var copy = Keep(Marshal.AllocHGlobal(System.Math.Max(1, sizeof(T) * value.Length)));
			for (var i = 0; i < value.Length; i++)
				((T*)copy)[i] = value[i];
			return copy;
		}

		/// <summary>
		/// A zero pointer gives null, which callers such as the shader-name factory replace with an
		/// empty string. The native string itself is not freed here.
		/// </summary>
		private static string STRING(IntPtr value) { return value == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(value); }
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetName_private(IntPtr material, string name) { Material_SetName_private(material, NATIVE(name)); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetValueInt_private(IntPtr material, Int32 id, Int32 value) { Material_SetValueInt_private(material, id, value); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetValueFloat_private(IntPtr material, Int32 id, Single value) { Material_SetValueFloat_private(material, id, value); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetValueVector2_private(IntPtr material, Int32 id, Vector2 value) { Material_SetValueVector2_private(material, id, NATIVE(value)); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetValueVector3_private(IntPtr material, Int32 id, Vector3 value) { Material_SetValueVector3_private(material, id, NATIVE(value)); }
		/// <summary>
		/// The Vector4 value goes through the array setter with a count of one, because this code
		/// calls no single-value Vector4 setter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetValueVector4_private(IntPtr material, Int32 id, Vector4 value) { Material_SetValueVector4Array_private(material, id, NATIVE(value), 1); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetValueMatrix4_private(IntPtr material, Int32 id, Matrix4 value) { Material_SetValueMatrix4_private(material, id, NATIVE(value)); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetValueColor_private(IntPtr material, Int32 id, Color value) { Material_SetValueColor_private(material, id, NATIVE(value)); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetValueColor32_private(IntPtr material, Int32 id, Color32 value) { Material_SetValueColor32_private(material, id, NATIVE(value)); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetValueIntArray_private(IntPtr material, Int32 id, IntPtr value, Int32 count) { Material_SetValueIntArray_private(material, id, value, count); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetValueFloatArray_private(IntPtr material, Int32 id, IntPtr value, Int32 count) { Material_SetValueFloatArray_private(material, id, value, count); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetValueVector2Array_private(IntPtr material, Int32 id, IntPtr value, Int32 count) { Material_SetValueVector2Array_private(material, id, value, count); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetValueVector3Array_private(IntPtr material, Int32 id, IntPtr value, Int32 count) { Material_SetValueVector3Array_private(material, id, value, count); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetValueVector4Array_private(IntPtr material, Int32 id, IntPtr value, Int32 count) { Material_SetValueVector4Array_private(material, id, value, count); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetValueMatrix4_private(IntPtr material, Int32 id, IntPtr value) { Material_SetValueMatrix4_private0(material, id, value); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetValueMatrix4Array_private(IntPtr material, Int32 id, IntPtr value, Int32 count) { Material_SetValueMatrix4Array_private(material, id, value, count); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetValueTexture_private(IntPtr material, Int32 id, IntPtr texture) { Material_SetValueTexture_private(material, id, texture); }
		/// <summary>
		/// Adds one reference to any native material; each call needs a matching Release.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddRef(IntPtr material) { Material_AddRef(material); }
		/// <summary>
		/// Gives back one reference, as CloseHandle does for the wrapper's own.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Release(IntPtr material) { Material_Release(material); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetCurrentTechnique_private(IntPtr material, Int32 id) { Material_SetCurrentTechnique_private(material, id); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetTechniqueModifierEnabled_private(IntPtr material, Int32 id, [MarshalAs(UnmanagedType.U1)] bool enabled) { Material_SetTechniqueModifierEnabled_private(material, id, enabled); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void RemoveGlobalParameter_private(Int32 id) { Material_RemoveGlobalParameter_private(id); }

		#region states

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetBlendEnabled_private(IntPtr material, [MarshalAs(UnmanagedType.U1)] bool value) { Material_SetBlendEnabled_private(material, value); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetSourceBlend_private(IntPtr material, Blend value) { Material_SetSourceBlend_private(material, value); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetDestBlend_private(IntPtr material, Blend value) { Material_SetDestBlend_private(material, value); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetBlendFunction_private(IntPtr material, BlendFunction value) { Material_SetBlendFunction_private(material, value); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetCullMode_private(IntPtr material, CullMode value) { Material_SetCullMode_private(material, value); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetDepthTestEnabled_private(IntPtr material, [MarshalAs(UnmanagedType.U1)] bool value) { Material_SetDepthTestEnabled_private(material, value); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetDepthWriteEnabled_private(IntPtr material, [MarshalAs(UnmanagedType.U1)] bool value) { Material_SetDepthWriteEnabled_private(material, value); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetDepthFunction_private(IntPtr material, CompareFunction value) { Material_SetDepthFunction_private(material, value); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetPolygonMode_private(IntPtr material, PolygonMode value) { Material_SetPolygonMode_private(material, value); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetDepthOffset_private(IntPtr material, DepthOffset value) { Material_SetDepthOffset_private(material, value); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetLineWidth_private(IntPtr material, float value) { Material_SetLineWidth_private(material, value); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetPointSize_private(IntPtr material, float value) { Material_SetPointSize_private(material, value); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetStencilTestEnabled_private(IntPtr material, [MarshalAs(UnmanagedType.U1)] bool value) { Material_SetStencilTestEnabled_private(material, value); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetStencilFunc_private(IntPtr material, CompareFunction value) { Material_SetStencilFunc_private(material, value); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetStencilFuncRef_private(IntPtr material, int value) { Material_SetStencilFuncRef_private(material, value); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetStencilFuncMask_private(IntPtr material, int value) { Material_SetStencilFuncMask_private(material, value); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetStencilOpFail_private(IntPtr material, StencilOperation value) { Material_SetStencilOpFail_private(material, value); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetStencilOpZFail_private(IntPtr material, StencilOperation value) { Material_SetStencilOpZFail_private(material, value); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetStencilOpZPass_private(IntPtr material, StencilOperation value) { Material_SetStencilOpZPass_private(material, value); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetStencilMask_private(IntPtr material, int value) { Material_SetStencilMask_private(material, value); }

		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void CopyFrom_private(IntPtr material, IntPtr otherMaterial) { Material_CopyFrom_private(material, otherMaterial); }
		#endregion

		/// <summary>
		/// The names of the material's parameters, in the native material's order.
		/// </summary>
		public IEnumerable<string> ParameterNames
		{
			get
			{
				// Ids run from 0 to count - 1. The count is read when enumeration starts, and each
				// name costs one native call as it is yielded.
				int count = Material_GetParameterCount_private(Handle);
				for (int id = 0; id < count; id++)
					yield return STRING(Material_GetParameterName_private(Handle, id));
			}
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern Int32 Material_GetTechniquePassCount_private(IntPtr material, Int32 technique);

		/// <summary>
		/// The named technique of the material's effect, with its passes.
		/// </summary>
		internal Graphics.Technique GetTechnique(string name)
		{
			// A fresh Technique on every call; nothing is cached.
			var technique = new Graphics.Technique();
			// The name is resolved to an id, and the passes of that id are numbered from 0. For
			// example, a technique with 3 passes gets passes 0, 1 and 2; a count of zero or below
			// leaves Passes empty.
			for (int i = 0, count = Material_GetTechniquePassCount_private(Handle, Material_GetTechniqueId_private(Handle, NATIVE(name))); i < count; i++)
				technique.Passes.Add(i);
			return technique;
		}

		/// <summary>
		/// The kernel the bilateral blur materials are written for: their weight and offset
		/// parameters, one a sample (BlurMaterial), are as many as its samples.
		/// </summary>
		public static LinearGaussianKernel LinearKernel { get; } = new LinearGaussianKernel(1, 3);
	}
}
