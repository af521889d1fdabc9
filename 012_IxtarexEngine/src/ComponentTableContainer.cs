using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The component types of the game assemblies, by full name. ComponentAssemblies prepares them
	/// once when it is created: each type's static constructor, which builds its fast access map,
	/// runs then rather than at the first template that names the type.
	/// </summary>
	public class ComponentTableContainer
	{
		readonly ConcurrentDictionary<string, Type> types = new ConcurrentDictionary<string, Type>();

		public static ComponentTableContainer Instance { get; } = new ComponentTableContainer();

		public void PrepareTypes(IEnumerable<Type> componentTypes)
		{
			this.types.Clear();
			foreach (var type in componentTypes)
			{
				this.types[type.FullName] = type;
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
			}
		}
	}
}
