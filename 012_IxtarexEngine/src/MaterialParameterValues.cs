using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The values of a material's parameters, kept by name on the managed side. A value set here
	/// reaches the native material when the material uploads its parameters.
	/// </summary>
	public class MaterialParameterValues
	{
		private readonly Material material;
		private readonly Dictionary<string, MaterialParameterValue> values = new Dictionary<string, MaterialParameterValue>();

		internal MaterialParameterValues(Material material)
		{
			this.material = material;
		}

		/// <summary>
		/// The kept value of that name; the first use of a name makes an empty one.
		/// </summary>
		public MaterialParameterValue this[string name]
		{
			get
			{
				if (!values.TryGetValue(name, out var value))
					values.Add(name, value = new MaterialParameterValue(name));
				return value;
			}
		}

		/// <summary>
		/// Whether the material has a parameter of that name.
		/// </summary>
		public bool Contains(string name)
		{
			return material.GetParameter(name).IsValid;
		}

		public T Get<T>(string name) where T : class, IMaterialParameter
		{
			return material.GetParameter(name) as T;
		}

		/// <summary>
		/// Marks every kept value changed, so the next upload hands all of them on.
		/// </summary>
		internal void MarkChanged()
		{
			foreach (var value in values.Values)
				value.Changed = true;
		}

		/// <summary>
		/// Hands each value changed since the last upload to the material's parameter of its name;
		/// a name the material lacks is skipped.
		/// </summary>
		internal void Upload()
		{
			foreach (var value in values.Values)
			{
				if (!value.Changed)
					continue;

				var parameter = material.GetParameter(value.Name);
				if (parameter.IsValid)
					Material.SetValueObject(parameter, value.Value);
				value.Changed = false;
			}
		}
	}
}
