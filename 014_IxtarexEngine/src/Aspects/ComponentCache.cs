using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Components a component looks up: of the type on its own object first, else the first in its
	/// world. A found one is kept for the asking component until it is destroyed.
	/// </summary>
	public static class ComponentCache
	{
		private static readonly ConditionalWeakTable<Component, Dictionary<Type, Component>> found =
			new ConditionalWeakTable<Component, Dictionary<Type, Component>>();

		public static T Get<T>(Component component) where T : class
		{
			return Get<T>(component, out _);
		}

		/// <param name="cached">True when the component was kept from an earlier look-up.</param>
		public static T Get<T>(Component component, out bool cached) where T : class
		{
			var kept = found.GetOrCreateValue(component);
			Component value;
			cached = kept.TryGetValue(typeof(T), out value) && !value.Destroyed;
			if (cached)
				return value as T;

			var result = component.GameObject?.GetComponent<T>() ?? component.World?.Root?.GetComponentInChildren<T>();
			if (result is Component asComponent)
				kept[typeof(T)] = asComponent;
			return result;
		}

		/// <summary>
		/// The colliders now inside the trigger of the component's own collider.
		/// </summary>
		public static IEnumerable<Collider2D> GetCollidersInside(Component component)
		{
			return (IEnumerable<Collider2D>)Get<Collider2D>(component)?.CollidersInside ?? new Collider2D[0];
		}
	}
}
