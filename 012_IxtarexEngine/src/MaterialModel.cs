using System.Collections;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The techniques of a material component's material (the first one the default) and those
	/// added to it, the modifiers added to the material, and the scissor values it gets from the
	/// camera that draws it.
	/// </summary>
	public class MaterialModel : IEnumerable<MaterialTechnique>
	{
		private readonly List<MaterialTechnique> techniques = new List<MaterialTechnique>();

		public MaterialModel(Material material)
		{
			if (material == null)
				return;
			foreach (var name in material.Techniques)
				techniques.Add(new MaterialTechnique(name, name) { Default = techniques.Count == 0 });
		}

		public List<Material.TechniqueModifier> Modifiers { get; } = new List<Material.TechniqueModifier>();

		public Dictionary<string, object> ScissorRuntimeUniforms { get; set; }

		/// <summary>
		/// Adds a technique of that name based on another one.
		/// </summary>
		public MaterialTechnique AddTechnique(string name, string baseName)
		{
			var technique = new MaterialTechnique(name, baseName);
			techniques.Add(technique);
			return technique;
		}

		public IEnumerator<MaterialTechnique> GetEnumerator()
		{
			return techniques.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
