using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Resolves the prefixed references of templates ("level:Props/Crate", "base:...", "dlc:..."):
	/// each prefix has a resolver that turns the source name into the folder to look in; the latest
	/// resolver of a prefix wins. ReferenceKey names the content set being loaded.
	/// </summary>
	public static class TemplateReferences
	{
		private static readonly Dictionary<string, Func<string, string>> resolvers = new Dictionary<string, Func<string, string>>();

		public static string ReferenceKey { get; set; } = string.Empty;

		public static void AddReferenceResolver(string prefix, Func<string, string> resolver)
		{
			lock (resolvers)
				resolvers[prefix] = resolver;
		}

		/// <summary>
		/// The folder of a prefixed reference, or null when no resolver has the prefix.
		/// </summary>
		public static string Resolve(string prefix, string sourceName)
		{
			Func<string, string> resolver;
			lock (resolvers)
			{
				if (!resolvers.TryGetValue(prefix, out resolver))
					return null;
			}
			return resolver(sourceName);
		}
	}
}
