using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixtarex.Util
{
	public static class Extensions
	{
		/// <summary>
		/// True for a null reference, and for a JSON token that holds null.
		/// </summary>
		public static bool IsNull(this object value)
		{
			return value == null || (value is Newtonsoft.Json.Linq.JToken token && token.Type == Newtonsoft.Json.Linq.JTokenType.Null);
		}

		/// <summary>
		/// Logs the exception as an error in the category of <paramref name="context"/>'s type (the
		/// exception's own type when there is no context), then throws it.
		/// </summary>
		public static void logAndThrow(this Exception exception, object context)
		{
			Ixtarex.Logs.Log.Error((context ?? exception).GetType().Name, exception.Message, exception);
			throw exception;
		}

		/// <summary>
		/// The public instance properties and fields of a type, by name; a base type's member hidden by
		/// one of the same name is left out.
		/// </summary>
		public static IEnumerable<KeyValuePair<string, PropertyReference>> GetProperties(Type type)
		{
			var names = new HashSet<string>();
			foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				if (property.GetIndexParameters().Length == 0 && names.Add(property.Name))
					yield return new KeyValuePair<string, PropertyReference>(property.Name, new PropertyReference(property));
			foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (names.Add(field.Name))
					yield return new KeyValuePair<string, PropertyReference>(field.Name, new PropertyReference(field));
		}

		/// <summary>
		/// Hands the value to the action.
		/// </summary>
		public static void Apply<T>(this T value, Action<T> action)
		{
			action(value);
		}

		/// <summary>
		/// The value itself; a null value is logged as an error with the message.
		/// </summary>
		public static T DebugLogNonNullResult<T>(this T value, string message) where T : class
		{
			if (value == null)
				Ixtarex.Logs.Log.Error(typeof(T).Name, message);
			return value;
		}
	}
}
