using System;
using System.Reflection;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// A field or a property, read and written alike.
	/// </summary>
	public class FieldOrPropertyInfo
	{
		readonly FieldInfo fieldInfo;
		readonly PropertyInfo propertyInfo;

		public FieldOrPropertyInfo(MemberInfo member)
		{
			this.fieldInfo = member as FieldInfo;
			this.propertyInfo = member as PropertyInfo;
		}

		public string Name => fieldInfo != null ? fieldInfo.Name : propertyInfo?.Name;

		public Type Type => fieldInfo != null ? fieldInfo.FieldType : propertyInfo?.PropertyType;

		public MemberInfo Member => (MemberInfo)fieldInfo ?? propertyInfo;

		public object GetValue(object instance)
		{
			return fieldInfo != null ? fieldInfo.GetValue(instance) : propertyInfo?.GetValue(instance);
		}

		public void SetValue(object instance, object value)
		{
			if (fieldInfo != null)
				fieldInfo.SetValue(instance, value);
			else
				propertyInfo?.SetValue(instance, value);
		}
	}
}
