using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// The maps of fast-access classes that build them at run time, and the lookups of the
	/// classes whose SetFastValue switches only on a default case.
	/// </summary>
	public static class IFastAccessHelpers
	{
		private const string MapFieldName = "__FastAccessMap";

		/// <summary>
		/// The map given, or, when it is null, a map of the type's own fields and properties:
		/// each member's name key to its place in declaration order.
		/// </summary>
		public static Dictionary<FastTokenKey, int> CreateMap(Dictionary<FastTokenKey, int> map, Type type)
		{
			if (map != null)
				return map;
			map = new Dictionary<FastTokenKey, int>();
			int index = 0;
			foreach (MemberInfo member in type.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (member is FieldInfo || member is PropertyInfo)
					map[new FastTokenKey(member.Name)] = index++;
			}
			return map;
		}

		/// <summary>
		/// The case number that the maps of target's class and its base classes give the token and
		/// level, nearest class first; -1 when none holds it.
		/// </summary>
		public static int FastGetTokenKey(this IFastAccess target, int token, int level)
		{
			var probe = new FastTokenKey(level, token);
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				Dictionary<FastTokenKey, int> map = GetMap(type);
				int memberIndex;
				if (map != null && map.TryGetValue(probe, out memberIndex))
					return memberIndex;
			}
			return -1;
		}

		/// <summary>
		/// Sets by reflection the member of target that token and level name, for a token that its
		/// class has no case for.
		/// </summary>
		public static void FastSetFallback(this IFastAccess target, int token, int level, object value)
		{
			FastAccess.SetByToken(target, target.GetType(), GetMap(target.GetType()), token, level, value);
		}

		/// <summary>
		/// The token of a member name, as its key holds it.
		/// </summary>
		public static int GetFastToken(this string name)
		{
			return new FastTokenKey(name).token;
		}

		private static Dictionary<FastTokenKey, int> GetMap(Type type)
		{
			FieldInfo field = type.GetField(MapFieldName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			return field == null ? null : field.GetValue(null) as Dictionary<FastTokenKey, int>;
		}
	}
}
