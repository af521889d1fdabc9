using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Default type resolver that could be used with a specific assembly
	/// </summary>
	public class DictionaryTemplateTypeResolver : ITemplateTypeResolver
	{
		/// <summary>
		/// Gets a namespace based on string type name dictionary
		/// </summary>
		Dictionary<String, Type> dictionary;

		/// <summary>
		/// Gets a type based on string dictionary to eliminate reflection
		/// </summary>
		Dictionary<Type, String> inverse;

		/// <summary>
		/// Default types for loading, the typeNames must be without namespace
		/// </summary>
		/// <param name="dictionary"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DictionaryTemplateTypeResolver(Dictionary<String, Type> dictionary)
		{
			// The dictionary is held by reference, but the inverse map is built only once. Entries
			// added to the dictionary later have no inverse.
			this.dictionary = dictionary;
			// ToDictionary throws ArgumentException if two names map to the same Type, so each
			// type may appear under only one name.
			this.inverse = dictionary.ToDictionary(kvp => kvp.Value, kvp => kvp.Key);
		}

		public Type ResolveType(string typeName)
		{
			Type type;
			return typeName != null && dictionary.TryGetValue(typeName, out type) ? type : null;
		}

		public string ResolveName(Type type)
		{
			string name;
			return type != null && inverse.TryGetValue(type, out name) ? name : null;
		}
	}

	/// <summary>
	/// Provides a default type resolver for a given assembly.
	/// </summary>
	public class DefaultTemplateTypeResolver : ITemplateTypeResolver
	{
		/// <summary>
		/// Default assembly set in the constructor where the types are found
		/// </summary>
		public Assembly Assembly { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Default namespace set in the constructor
		/// </summary>
		public String DefaultNamespace { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Resolvered cached types that are unmodifiable
		/// </summary>
		private ConcurrentDictionary<string, Type> cachedResolvedTypes;

		/// <summary>
		/// Sets the assemblies and the namespace where to seek for the loadable subclasses
		/// that shoul reside within the same assembly
		/// </summary>
		/// <param name="assembly"></param>
		/// <param name="defaultNamespace"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DefaultTemplateTypeResolver(Assembly assembly, string defaultNamespace = null)
		{
			// The namespace is optional and may be null.
			this.Assembly = assembly;
			this.DefaultNamespace = defaultNamespace;
			this.cachedResolvedTypes = new ConcurrentDictionary<string, Type>();
		}

		/// <summary>
		/// A full type name of the assembly, or a short one within the default namespace.
		/// </summary>
		public Type ResolveType(string typeName)
		{
			if (typeName == null)
				return null;
			return cachedResolvedTypes.GetOrAdd(typeName, name => Assembly.GetType(name) ?? (DefaultNamespace != null ? Assembly.GetType(DefaultNamespace + "." + name) : null));
		}

		public string ResolveName(Type type)
		{
			if (type == null || type.Assembly != Assembly)
				return null;
			return type.Namespace == DefaultNamespace ? type.Name : type.FullName;
		}
	}
}
