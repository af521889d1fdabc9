using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The material of a game object: read from FileName, given the technique, render states and
	/// named parameters set on the component, and handed to the material providers (meshes,
	/// particles) of the same object, which use it in place of their material of the same name.
	/// </summary>
	public partial class MaterialComponent
	{
		private CullMode? cullMode;
		private bool? depthTestEnabled;
		private bool? depthWriteEnabled;
		private StencilMode? stencil;
		private BlendMode? blend;
		private bool? sortByMaterial;

		/// <summary>
		/// The material read from FileName, or null while there is none; a material set here is
		/// used in its place.
		/// </summary>
		public Material Material { get { return material; } set { material = value; ApplyMaterial(); } }

		private MaterialModel model;

		/// <summary>
		/// How the component draws its material: its techniques and the modifiers added to them.
		/// </summary>
		public MaterialModel Model { get { return model ?? (model = new MaterialModel(material)); } }

		/// <summary>
		/// Sets a parameter of the material's shader by name.
		/// </summary>
		public void AddShaderParam(string name, Vector3 value) { SetPropertyValue(name, value); }

		public void AddShaderParam(string name, Color value) { SetPropertyValue(name, value); }

		/// <summary>
		/// Shifts the texture coordinates (the first texture set) of the object's meshes, unscaled.
		/// </summary>
		public Vector2 TextureOffset { set { texScaleOffset = new Vector4(1, 1, value.X, value.Y); } }

		/// <summary>
		/// The scale (x, y) and offset (z, w) of the texture coordinates (the first texture set) of
		/// the object's meshes, part by part.
		/// </summary>
		public Vector4 texScaleOffset
		{
			set
			{
				foreach (var mesh in GetMaterialProviders<MeshComponent>())
					for (int part = 0; part < mesh.PartCount; part++)
						mesh.SetTexCoordScaleOffset(part, 0, value);
			}
		}

		/// <summary>
		/// The material's parameter of that name; null while there is no material.
		/// </summary>
		public IMaterialParameter GetMaterialParameter(string name)
		{
			return material?.GetParameter(name);
		}

		/// <summary>
		/// Keeps the value under its name, so that a material read later gets it too, and hands it
		/// to the material.
		/// </summary>
		public void SetPropertyValue(string name, object value)
		{
			(parameters ?? (parameters = new Dictionary<string, object>()))[name] = value;
			if (material == null)
			{
				applyParametersOnCreate = true;
				return;
			}
			material.Set(name, value);
			parameterChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Hands the material's Vector4 constant of that name to change, when the material has one;
		/// what change writes through the constant's streamer is kept and goes to the material.
		/// </summary>
		public void setVector4Constant(string name, Action<Vector4Constant> change)
		{
			if (material == null || !material.Parameters.Contains(name))
				return;
			object kept = null;
			parameters?.TryGetValue(name, out kept);
			change(new Vector4Constant(this, name, kept is Vector4 value ? value : Vector4.Zero));
		}

		/// <summary>
		/// A Vector4 constant of the material, written one component at a time through its
		/// streamer (the constant itself).
		/// </summary>
		public class Vector4Constant
		{
			private readonly MaterialComponent owner;
			private readonly string name;
			private Vector4 value;

			internal Vector4Constant(MaterialComponent owner, string name, Vector4 value)
			{
				this.owner = owner;
				this.name = name;
				this.value = value;
			}

			public Vector4 Value { get { return value; } }

			public Vector4Constant getStreamer() { return this; }

			/// <summary>
			/// Sets the component at that index (0 to 3: x, y, z, w) and hands the constant to the
			/// material.
			/// </summary>
			public void set(int index, float component)
			{
				switch (index)
				{
					case 0: value.X = component; break;
					case 1: value.Y = component; break;
					case 2: value.Z = component; break;
					case 3: value.W = component; break;
					default: throw new ArgumentOutOfRangeException(nameof(index));
				}
				owner.SetPropertyValue(name, value);
			}
		}

		private void OnFileNameChanged(string value)
		{
			fileName = value;
			material = string.IsNullOrEmpty(value) ? null : new Material(value);
			if (material == null)
				return;
			applyTechniqueOnCreate = !string.IsNullOrEmpty(technique);
			applyParametersOnCreate = parameters != null;
			ApplyMaterial();
			propertyProviderChanged?.Invoke(this, EventArgs.Empty);
		}

		private void OnTechniqueChanged(string value)
		{
			technique = value;
			applyTechniqueOnCreate = !string.IsNullOrEmpty(value);
			ApplyMaterial();
		}

		private void OnCullModeChanged(CullMode value) { cullMode = value; ApplyMaterial(); }

		private void OnAdvancedChanged(bool value) { advanced = value; ApplyMaterial(); }

		private void OnDepthTestEnabledChanged(bool value) { depthTestEnabled = value; ApplyMaterial(); }

		private void OnDepthWriteEnabledChanged(bool value) { depthWriteEnabled = value; ApplyMaterial(); }

		private void OnStencilChanged(StencilMode value) { stencil = value; ApplyMaterial(); }

		private void OnBlendChanged(BlendMode value) { blend = value; ApplyMaterial(); }

		private void OnSortByMaterialChanged(bool value) { sortByMaterial = value; ApplyMaterial(); }

		/// <summary>
		/// Gives the material what was set on the component: the technique, the render states (the
		/// depth, stencil and blend states only when Advanced) and the kept parameters; then hands
		/// it to the providers once the component has its object.
		/// </summary>
		private void ApplyMaterial()
		{
			if (material == null)
				return;
			if (applyTechniqueOnCreate)
			{
				material.CurrentTechnique = technique;
				applyTechniqueOnCreate = false;
			}
			if (cullMode.HasValue)
				material.CullMode = cullMode.Value;
			if (advanced)
			{
				if (depthTestEnabled.HasValue)
					material.DepthTestEnabled = depthTestEnabled.Value;
				if (depthWriteEnabled.HasValue)
					material.DepthWriteEnabled = depthWriteEnabled.Value;
				if (stencil.HasValue)
					material.Stencil = stencil.Value;
				if (blend.HasValue)
					material.BlendMode = blend.Value;
			}
			if (sortByMaterial.HasValue)
				material.UserData.SortByMaterial = sortByMaterial.Value;
			if (applyParametersOnCreate && parameters != null)
			{
				foreach (var parameter in parameters)
					material.Set(parameter.Key, parameter.Value);
				applyParametersOnCreate = false;
			}
			if (Created)
				UpdateMaterialProvider();
			else
				applyMaterialOnCreate = true;
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			if (applyMaterialOnCreate)
			{
				applyMaterialOnCreate = false;
				UpdateMaterialProvider();
			}
		}

		/// <summary>
		/// The components of the object that provide materials.
		/// </summary>
		private IEnumerable<T> GetMaterialProviders<T>() where T : class, IMaterialProvider
		{
			return GameObject != null ? GameObject.GetComponents<T>() : Enumerable.Empty<T>();
		}

		/// <summary>
		/// Hands the material to every provider of the object, in place of its material of the same
		/// name, and follows the providers' material changes. A change that the handing itself
		/// causes is not followed again.
		/// </summary>
		private void UpdateMaterialProvider()
		{
			if (updatingMaterials)
				return;
			updatingMaterials = true;
			try
			{
				foreach (var provider in providers)
					provider.OnMaterialsChanged -= OnProviderMaterialsChanged;
				providers.Clear();
				providers.AddRange(GetMaterialProviders<IMaterialProvider>());
				foreach (var provider in providers)
				{
					provider.OnMaterialsChanged += OnProviderMaterialsChanged;
					if (material != null)
						provider.OverrideMaterial(material.Name, material, true);
				}
			}
			finally
			{
				updatingMaterials = false;
			}
		}

		private void OnProviderMaterialsChanged(object sender, EventArgs e)
		{
			OnMaterialProviderUpdateRequested(this);
		}

		/// <summary>
		/// A component made around a native material takes the managed material checked in under
		/// it.
		/// </summary>
		private void InitFromHandle(IntPtr handle)
		{
			material = NativeManager.Instance().Find(handle) as Material;
		}

		/// <summary>
		/// The parameters the material offers; none while there is no material.
		/// </summary>
		public IEnumerable<MaterialParameterEntry> MaterialParameters
		{
			get { return material == null ? Enumerable.Empty<MaterialParameterEntry>() : material.ParameterNames.Select(name => new MaterialParameterEntry(name)); }
		}

		/// <summary>
		/// One parameter of the material, by the property name it is set under.
		/// </summary>
		public class MaterialParameterEntry
		{
			internal MaterialParameterEntry(string propertyName)
			{
				PropertyName = propertyName;
			}

			public string PropertyName { get; }
		}
	}
}
