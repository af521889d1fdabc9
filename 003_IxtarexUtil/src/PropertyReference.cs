using System;
using System.Linq;
using System.Reflection;

namespace Ixtarex.Util
{
	/// <summary>
	/// A readable or writable member of a type, property or field, reached by name.
	/// </summary>
	public class PropertyReference
	{
		readonly PropertyInfo propertyInfo;
		readonly FieldInfo fieldInfo;

		public PropertyReference(PropertyInfo propertyInfo)
		{
			this.propertyInfo = propertyInfo;
		}

		public PropertyReference(FieldInfo fieldInfo)
		{
			this.fieldInfo = fieldInfo;
		}

		public string Name
		{
			get { return propertyInfo != null ? propertyInfo.Name : fieldInfo.Name; }
		}

		public Type Type
		{
			get { return propertyInfo != null ? propertyInfo.PropertyType : fieldInfo.FieldType; }
		}

		public object GetValue(object instance)
		{
			return propertyInfo != null ? propertyInfo.GetValue(instance) : fieldInfo.GetValue(instance);
		}

		public void SetValue(object instance, object value)
		{
			if (propertyInfo != null)
				propertyInfo.SetValue(instance, value);
			else
				fieldInfo.SetValue(instance, value);
		}

		/// <summary>
		/// The loaded type of that full or short name, or null.
		/// </summary>
		public static Type SearchForType(string name)
		{
			return Type.GetType(name) ?? AppDomain.CurrentDomain.GetAssemblies()
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
				.FirstOrDefault(t => t.FullName == name || t.Name == name);
		}
	}
}
