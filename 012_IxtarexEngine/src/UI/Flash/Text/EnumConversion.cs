using System;

namespace Ixtarex.Engine.UI.Flash.Text
{
	public static class EnumConversion
	{
		/// <summary>
		/// The value of T named as this value is named.
		/// </summary>
		public static T ConvertEnum<T>(this Enum value, bool ignoreCase) where T : struct
		{
			return (T)Enum.Parse(typeof(T), value.ToString(), ignoreCase);
		}
	}
}
