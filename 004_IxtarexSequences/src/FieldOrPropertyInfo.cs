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

		/// <summary>
		/// The public field or property of that name, instance or static, or null.
		/// </summary>
		public static FieldOrPropertyInfo Find(Type type, string name)
		{
			if (type == null || string.IsNullOrEmpty(name))
				return null;
			var flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
			MemberInfo member = (MemberInfo)type.GetProperty(name, flags) ?? type.GetField(name, flags);
			return member == null ? null : new FieldOrPropertyInfo(member);
		}

		/// <summary>
		/// Writes the value, converted to the member's type when it isn't of it already.
		/// </summary>
		public void SetValue(object instance, object value)
		{
			if (value != null && Type != null && !Type.IsInstanceOfType(value))
				value = Type.IsEnum ? Enum.Parse(Type, value.ToString(), true) : Convert.ChangeType(value, Nullable.GetUnderlyingType(Type) ?? Type, System.Globalization.CultureInfo.InvariantCulture);
			if (fieldInfo != null)
				fieldInfo.SetValue(instance, value);
			else
				propertyInfo?.SetValue(instance, value);
		}
	}
}
