using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Sets a member of a fast-access class by reflection, for the classes whose SetFastValue has
	/// no switch of its own. The member is the one whose key in the class's map equals the token and
	/// level given, or else the member of the class (or a base class) whose name has that token.
	/// </summary>
	public static class FastAccess
	{
		/// <summary>
		/// What the generated maps of a class are made with.
		/// </summary>
		public static class TypeCache
		{
			/// <summary>
			/// Handed to a map's initialiser while the map is built; see <see cref="Pooled{T}"/>.
			/// </summary>
			public sealed class FastTokensMapsGeneratorClass
			{
			}
		}

		private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// Sets the member of target that token and level name; map is the class's own map and may
		/// be null. A token that names no member sets nothing.
		/// </summary>
		public static void SetFastValue<T>(Dictionary<FastTokenKey, int> map, T target, int token, int level, object value)
		{
			SetByToken(target, typeof(T), map, token, level, value);
		}

		/// <summary>
		/// Sets the member of target, from type up through its base classes, that token and level
		/// name. Returns false when no member has that token.
		/// </summary>
		internal static bool SetByToken(object target, Type type, Dictionary<FastTokenKey, int> map, int token, int level, object value)
		{
			var probe = new FastTokenKey(level, token);
			if (map != null)
			{
				foreach (FastTokenKey key in map.Keys)
				{
					if (key.Name != null && key.Equals(probe) && SetByName(target, type, key.Name, value))
						return true;
				}
			}
			for (Type current = type; current != null; current = current.BaseType)
			{
				foreach (MemberInfo member in current.GetMembers(InstanceMembers | BindingFlags.DeclaredOnly))
				{
					if ((member is FieldInfo || member is PropertyInfo) && new FastTokenKey(member.Name).token == token && SetMember(target, member, value))
						return true;
				}
			}
			return false;
		}

		private static bool SetByName(object target, Type type, string name, object value)
		{
			for (Type current = type; current != null; current = current.BaseType)
			{
				foreach (MemberInfo member in current.GetMember(name, MemberTypes.Field | MemberTypes.Property, InstanceMembers | BindingFlags.DeclaredOnly))
				{
					if (SetMember(target, member, value))
						return true;
				}
			}
			return false;
		}

		private static bool SetMember(object target, MemberInfo member, object value)
		{
			var field = member as FieldInfo;
			if (field != null)
			{
				field.SetValue(target, value);
				return true;
			}
			var property = (PropertyInfo)member;
			if (!property.CanWrite || property.GetIndexParameters().Length != 0)
				return false;
			property.SetValue(target, value);
			return true;
		}
	}
}
