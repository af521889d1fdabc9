using System.Reflection;

namespace Ixtarex.Util
{
	/// <summary>
	/// Reads and calls members found by reflection; a null target reaches a static member.
	/// </summary>
	public static class SystemHelper
	{
		public static object GetFieldValue(FieldInfo field, object target)
		{
			return field.GetValue(target);
		}

		public static object GetPropertyValue(PropertyInfo property, object target, object[] index)
		{
			return property.GetValue(target, index);
		}

		public static object InvokeMethod(MethodInfo method, object target, object[] arguments)
		{
			return method.Invoke(target, arguments);
		}
	}
}
