using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The types whose [Scriptable] members scripts may call, registered as they are first used.
	/// </summary>
	public static class Scriptables
	{
		private static readonly HashSet<Type> types = new HashSet<Type>();

		public static void RegisterType(Type type)
		{
			lock (types)
				types.Add(type);
		}
	}
}
