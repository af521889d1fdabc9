using System;
using System.Collections.Concurrent;

namespace Ixtarex.Engine
{
	/// <summary>
	/// What the engine knows of a type, made once per type on first request; the event tells the
	/// worlds of each new description (they look for the component systems among them).
	/// </summary>
	public class TypeDescription
	{
		private static readonly ConcurrentDictionary<Type, TypeDescription> descriptions = new ConcurrentDictionary<Type, TypeDescription>();

		private static Action<TypeDescription> typeDescriptionInitialized;

		/// <summary>
		/// A handler is first told of the descriptions made before it was added, so a world created
		/// after the types were described still hears of each of them.
		/// </summary>
		public static event Action<TypeDescription> TypeDescriptionInitialized
		{
			add
			{
				typeDescriptionInitialized += value;
				foreach (var description in descriptions.Values)
					value(description);
			}
			remove { typeDescriptionInitialized -= value; }
		}

		private TypeDescription(Type type)
		{
			this.Type = type;
		}

		public Type Type { get; }

		public static TypeDescription Get(Type type)
		{
			TypeDescription description;
			if (descriptions.TryGetValue(type, out description))
				return description;
			description = descriptions.GetOrAdd(type, new TypeDescription(type));
			typeDescriptionInitialized?.Invoke(description);
			return description;
		}

		/// <summary>
		/// The type's first attribute of the kind asked for (inherited ones included).
		/// </summary>
		public bool GetAttribute<T>(out T attribute) where T : Attribute
		{
			attribute = null;
			foreach (var it in this.Type.GetCustomAttributes(typeof(T), true))
			{
				attribute = (T)it;
				return true;
			}
			return false;
		}
	}
}
