/*
 * Declares a light manager component system. It holds a per-instance light limit and count,
 * material parameter handles paired with per-light float arrays, default-lighting and light-volume
 * holder objects, and a map from each light to its volume. The nested abstract
 * LightVolumeComponent sets the contract for per-light volume meshes: abstract UpdateGeometry and
 * Technique, overridable UpdateLightParameters and Update, and shared protected material
 * parameters. Directional, point, spot and linear volumes derive from it. The public setters of
 * the manager store their value straight into a backing field, and each class implements
 * IFastAccess explicitly with its own static token map.
 */
using Ixtarex.Aspects;
using System.Collections.Generic;

namespace Ixtarex.Engine 
{
	[ComponentSystem(ComponentSystemCreationMode.Required)]
	[ComponentAttribute("Graphics/LightManager", true)]
	public class LightManagerComponent : ComponentSystem, IFastAccess
	{
		/// <summary>
		/// Static readonly, so it can be assigned only in a field initializer or in the static
		/// constructor, once per type, and it is shared by every manager.
		/// </summary>
		private static readonly int DefaultMaxLightCount;
		/// <summary>
		/// The per-instance limit written through MaxLightCount, kept apart from the type-wide
		/// DefaultMaxLightCount.
		/// </summary>
		private int maxLightCount;
		private int lightCount;
		/// <summary>
		/// One handle per light attribute. Type, intensity, point radius, falloff radius and
		/// specular amount each pair with a float array below that shares the name stem.
		/// </summary>
		private IMaterialParameter typeParameter;
		private IMaterialParameter positionParameter;
		private IMaterialParameter directionParameter;
		private IMaterialParameter colorParameter;
		private IMaterialParameter intensityParameter;
		private IMaterialParameter pointRadiusParameter;
		private IMaterialParameter coneParameter;
		private IMaterialParameter falloffRadiusParameter;
		private IMaterialParameter specularAmountParameter;
		/// <summary>
		/// Plain array fields with no size given at declaration, so each is null until something
		/// assigns an array to it.
		/// </summary>
		private float[] types;
		private float[] intensities;
		private float[] pointRadii;
		private float[] falloffRadii;
		private float[] specularAmounts;
		private GameObject defaultLighting;
		private GameObject lightVolumesObject;
		private int lightVolumeRenderLayer;
		private float lightVolumeRadiusThreshold;
		/// <summary>
		/// Keyed by light, so each LightComponent maps to at most one LightVolumeComponent.
		/// Dictionary.Add with a light already present throws, while the indexer replaces the old
		/// volume.
		/// </summary>
		private Dictionary<LightComponent, LightVolumeComponent> lightVolumes;
		/// <summary>
		/// Starts as false, like every bool field, until UseLightVolumes assigns it.
		/// </summary>
		private bool useLightVolumes;

		/// <summary>
		/// Browsable(false) hides MaxLightCount from property grids. The setter copies the value
		/// into maxLightCount with no check, so a zero or negative limit is stored as given.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public int MaxLightCount
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { maxLightCount = value; }
		}

		/// <summary>
		/// Write-only with no grid attributes. The value goes into lightCount unchecked,
		/// independent of maxLightCount.
		/// </summary>
		public int LightCount
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { lightCount = value; }
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void OnCreate() {}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void InitParameters() {}

		/// <summary>
		/// Takes any IEnumerable, so callers may pass a list, an array or a lazy query. A lazy
		/// query runs again each time it is enumerated.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdateAllLightParameters(IEnumerable<LightComponent> lights) {}

		private GameObject defaultLightingGameObject
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set {}
		}

		/// <summary>
		/// Static, so it cannot reach instance fields such as defaultLighting. Everything it uses
		/// arrives through parent, name, direction, color and intensity.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static void SetupDefaultDirectionalLight(GameObject parent, string name, Vector3 direction, Color color, float intensity) {}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SetupDefaultLighting() {}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ApplyLightParameters() {}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void OnBeforeRender(RenderInfo renderInfo) {}

		private GameObject LightVolumesGameObject
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set {}
		}

        /// <summary>
        /// Stored as given, with no check that the layer number is in any range.
        /// </summary>
        [System.ComponentModel.Category("LightVolume")]
        public int LightVolumeRenderLayer
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { lightVolumeRenderLayer = value; }
        }

        /// <summary>
        /// A float stored unchecked, so negative or NaN thresholds are kept as they are.
        /// </summary>
        [System.ComponentModel.Category("LightVolume")]
        public float LightVolumeRadiusThreshold
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { lightVolumeRadiusThreshold = value; }
        }

		/// <summary>
		/// Add and remove take a LightComponent, the same type as the key of lightVolumes.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void AddLightVolume(LightComponent light) {}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void RemoveLightVolume(LightComponent light) {}

		/// <summary>
		/// Receives the general Component type, so handling specific to lights needs a type test
		/// such as is LightComponent.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void OnComponentAdded(Component component, ComponentGroup group) {}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void OnComponentRemoved(Component component, ComponentGroup group) {}

        public bool UseLightVolumes
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { useLightVolumes = value; }
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdateLightVolumes(RenderInfo renderInfo) {}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public LightManagerComponent() {}

		/// <summary>
		/// An explicit static constructor runs once, before the first instance is created or any
		/// static member of the type is accessed.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static LightManagerComponent() {}

        /// <summary>
        /// Static per declaring class, so the manager and each nested volume class keep distinct
        /// maps despite the shared name.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Implemented explicitly, so SetFastValue can be called only through an IFastAccess
		/// reference, not on the component type.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) {}

		/// <summary>
		/// Abstract and nested, so it is named LightManagerComponent.LightVolumeComponent and
		/// cannot be instantiated itself. A concrete volume must supply UpdateGeometry and the
		/// Technique getter.
		/// </summary>
		public abstract class LightVolumeComponent : MeshComponent, IFastAccess
		{
			/// <summary>
			/// The materials and parameters are protected so derived volumes can use them. The
			/// light field is private, so derived volumes cannot read that field directly.
			/// </summary>
			protected Material lightMaskMaterial;
			protected Material lightingMaterial;
			private LightComponent light;
			/// <summary>
			/// Static, so one path string is shared by every volume instance of every subclass.
			/// </summary>
			private static string lightMaskMaterialPath;
			private static string deferredLightMaterialPath;
			protected IMaterialParameter lightIntensityParam;
			protected IMaterialParameter lightColorParam;
			protected IMaterialParameter lightPositionParam;
			protected IMaterialParameter lightDirectionParam;
			protected IMaterialParameter lightPointRadiusParam;
			protected IMaterialParameter lightConeParam;
			protected IMaterialParameter lightFalloffRadiusParam;
			protected IMaterialParameter lightSpecularAmountParam;
			/// <summary>
			/// Protected like the other parameters, so any subclass override of
			/// UpdateLightParameters can set it.
			/// </summary>
			protected IMaterialParameter UVToViewSpaceMulAddParam;

			/// <summary>
			/// Each of the four subclasses overrides this with the parameter named fallOffRadius.
			/// C# allows this because override parameter names need not match, but named arguments
			/// follow the declared type used at the call.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			protected abstract void UpdateGeometry(float falloffRadius);

			/// <summary>
			/// Abstract and getter-only, so every concrete volume must return its own technique
			/// string.
			/// </summary>
			protected abstract string Technique
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				get;
			}

			/// <summary>
			/// Write-only, with the setter storing the light into the private field.
			/// </summary>
			public LightComponent Light
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				set { light = value; }
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public LightVolumeComponent() {}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private void LightVolumeComponent_Disposing() {}

			public static string LightMaskMaterialPath
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				get;
			}

			public static string DeferredLightMaterialPath
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				get;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			protected override void OnCreate() {}

			/// <summary>
			/// Virtual, and all four subclasses override it. An override runs the base version only
			/// if it calls base.UpdateLightParameters itself.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			protected virtual void UpdateLightParameters(Matrix4 view, float falloffRadius) {}

			/// <summary>
			/// Only the directional volume overrides Update, so point, spot and linear volumes run
			/// this base version.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public virtual void Update(Matrix4 view, Matrix4 proj, float radiusThreshold) {}

			/// <summary>
			/// Protected and getter-only, so derived volumes can read it but nothing outside can
			/// assign it.
			/// </summary>
			protected ShadowMapSystem ShadowMapSystem
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				get;
			}


			private static Dictionary<FastTokenKey, int> __FastAccessMap;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			void IFastAccess.SetFastValue(int token, int level, object value) {}
		}

		/// <summary>
		/// Overrides OnCreate and Update on top of the geometry, parameter and technique members,
		/// and adds shadow map parameters.
		/// </summary>
		public class DirectionalLightVolumeComponent : LightVolumeComponent, IFastAccess
		{
			/// <summary>
			/// Declared here and again in SpotLightVolumeComponent, not in the base, so the two
			/// sets are separate fields and point and linear volumes have none.
			/// </summary>
			protected IMaterialParameter shadowMapBiasParam;
			protected IMaterialParameter shadowMapViewProjParam;
			protected IMaterialParameter shadowMapParam;

			protected override string Technique
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				get;
			}

			/// <summary>
			/// base.OnCreate runs only if this override calls it.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			protected override void OnCreate() {}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			protected override void UpdateGeometry(float fallOffRadius) {}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			protected override void UpdateLightParameters(Matrix4 view, float falloffRadius) {}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public override void Update(Matrix4 view, Matrix4 proj, float radiusThreshold) {}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public DirectionalLightVolumeComponent() {}

			private static Dictionary<FastTokenKey, int> __FastAccessMap;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			void IFastAccess.SetFastValue(int token, int level, object value) {}
		}

		/// <summary>
		/// Overrides only Technique, UpdateGeometry and UpdateLightParameters, so OnCreate and
		/// Update come from LightVolumeComponent.
		/// </summary>
		public class PointLightVolumeComponent : LightVolumeComponent, IFastAccess
		{
			/// <summary>
			/// Per instance, and 0f until first assigned, as for every float field.
			/// </summary>
			private float prevRadius;

			protected override string Technique
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				get;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			protected override void UpdateGeometry(float fallOffRadius) {}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			protected override void UpdateLightParameters(Matrix4 view, float falloffRadius) {}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public PointLightVolumeComponent() {}

			private static Dictionary<FastTokenKey, int> __FastAccessMap;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			void IFastAccess.SetFastValue(int token, int level, object value) {}
		}

		/// <summary>
		/// Has shadow map parameters and an OnCreate override like the directional volume, and a
		/// prevRadius field like the point volume. It keeps the base Update.
		/// </summary>
		public class SpotLightVolumeComponent : LightVolumeComponent, IFastAccess
		{
			private float prevRadius;
			protected IMaterialParameter shadowMapBiasParam;
			protected IMaterialParameter shadowMapViewProjParam;
			protected IMaterialParameter shadowMapParam;

			protected override string Technique
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				get;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			protected override void OnCreate() {}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			protected override void UpdateGeometry(float fallOffRadius) {}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			protected override void UpdateLightParameters(Matrix4 view, float fallOffRadius) {}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public SpotLightVolumeComponent() {}

			private static Dictionary<FastTokenKey, int> __FastAccessMap;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			void IFastAccess.SetFastValue(int token, int level, object value) {}
		}

		/// <summary>
		/// Has the same set of overrides as the point volume, and its own prevRadius field, which
		/// starts at 0f.
		/// </summary>
		public class LinearLightVolumeComponent : LightVolumeComponent, IFastAccess
		{
			private float prevRadius;

			protected override string Technique
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				get;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			protected override void UpdateGeometry(float fallOffRadius) {}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			protected override void UpdateLightParameters(Matrix4 view, float fallOffRadius) {}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public LinearLightVolumeComponent() {}

			private static Dictionary<FastTokenKey, int> __FastAccessMap;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			void IFastAccess.SetFastValue(int token, int level, object value) {}
		}
    }
}
