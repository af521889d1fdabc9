using System;
using System.Collections.Generic;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Data handed to the sequences that run next, one object by type.
	/// </summary>
	public static class DataCenter
	{
		private static readonly Dictionary<Type, object> data = new Dictionary<Type, object>();

		public static void Set<T>(T value) => data[typeof(T)] = value;
	}
}
