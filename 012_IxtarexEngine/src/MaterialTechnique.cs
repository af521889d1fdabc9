using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A technique of a material component's material, as the component draws it: its name, the
	/// technique it is based on, whether it is the default one, and the modifiers added to it.
	/// </summary>
	public class MaterialTechnique
	{
		public string Name { get; }

		public string BaseName { get; }

		public bool Default { get; set; }

		public MaterialTechnique(string name, string baseName)
		{
			Name = name;
			BaseName = baseName;
		}

		public List<Material.TechniqueModifier> Modifiers { get; } = new List<Material.TechniqueModifier>();

		/// <summary>
		/// Takes the other technique's state: its default flag when asked.
		/// </summary>
		public void CloneState(MaterialTechnique other, bool includeDefault)
		{
			if (includeDefault)
				Default = other.Default;
		}
	}
}
