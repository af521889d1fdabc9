using System;

namespace Ixtarex.Engine
{
	public static class TypeUtils
	{
		/// <summary>
		/// True when the type is the base type itself, derives from it or implements it.
		/// </summary>
		public static bool IsDerivedFrom(Type type, Type baseType)
		{
			return type != null && baseType != null && baseType.IsAssignableFrom(type);
		}
	}
}
