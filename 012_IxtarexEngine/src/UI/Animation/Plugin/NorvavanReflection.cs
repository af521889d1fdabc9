/*
 * Reflection helper that writes a named public property on any object, first converting the value
 * to the property's type with Convert.ChangeType.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Plugin
{
	static class NorvavanReflection
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Set(this object target, string propertyName, object value)
		{
			System.Reflection.PropertyInfo pInfo = target.GetType().GetProperty(propertyName);

			// Setting 0.5 on an int property stores 0, since ChangeType rounds half to even.
			pInfo.SetValue(target, Convert.ChangeType(value, pInfo.PropertyType), null);
		}
	}
}
