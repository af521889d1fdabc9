/*
 * Maps the names sequence files use to concrete, non-abstract Block types. The static constructor
 * scans the assemblies loaded when the class is first used and registers each type under its
 * simple name, full name and attribute name. GetBlockType looks names up, and RegisterBlockType
 * adds names later.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace Ixtarex.Sequences.Internal
{
	/// <summary>
	/// The block types that sequence files name: by the name their SequenceBlock attribute gives,
	/// or by their class name.
	/// </summary>
	public static class SequenceTypeDatabase
	{
		static readonly ConcurrentDictionary<string, Type> blockTypes = new ConcurrentDictionary<string, Type>();

		static SequenceTypeDatabase()
		{
			foreach (var type in AppDomain.CurrentDomain.GetAssemblies().SelectMany(SafeTypes).Where(t => typeof(Block).IsAssignableFrom(t) && !t.IsAbstract))
			{
				// TryAdd keeps the first type found under a name, so a later type with the same
				// name is skipped.
				blockTypes.TryAdd(type.Name, type);
				blockTypes.TryAdd(type.FullName, type);
				var attribute = type.GetCustomAttribute<SequenceBlockAttribute>();
				if (attribute != null)
					blockTypes.TryAdd(attribute.Name, type);
			}
		}

		static Type[] SafeTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				// If some types fail to load, the types that did load are still scanned.
				return e.Types.Where(t => t != null).ToArray();
			}
		}

		public static Type GetBlockType(string name)
		{
			Type type;
			// A null name returns null before the lookup, because the dictionary throws on a null
			// key.
			return name != null && blockTypes.TryGetValue(name, out type) ? type : null;
		}

		public static void RegisterBlockType(string name, Type type)
		{
			// Unlike the startup scan, this replaces any type already registered under the name.
			blockTypes[name] = type;
		}
	}
}
