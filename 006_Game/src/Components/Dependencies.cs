using System;

namespace Game.Components
{
	/// <summary>
	/// The components that a component needs from the running world: Require checks that one is
	/// there, Required gives it. A missing one is an error.
	/// </summary>
	public class Dependencies
	{
		public void Require<T>() where T : class => Required<T>();

		public T Required<T>() where T : class =>
			Find.First<T>() ?? throw new InvalidOperationException($"The world has no {typeof(T).Name}, which is required.");
	}
}
