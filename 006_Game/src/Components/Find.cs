using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game.Components
{
	/// <summary>
	/// Finds the game's components in the running world (the game application's world).
	/// </summary>
	public static class Find
	{
		/// <summary>
		/// The first component of the type in the world, depth first; null when there is none.
		/// </summary>
		public static T First<T>() where T : class
		{
			return AllWithInterface<T>().FirstOrDefault();
		}

		/// <summary>
		/// Every component of the world that is of the type or implements it, depth first.
		/// </summary>
		public static IEnumerable<T> AllWithInterface<T>() where T : class
		{
			GameObject root = GameApplication.Instance?.World?.Root;
			return root == null ? Enumerable.Empty<T>() : root.GetComponentsInChildren<T>();
		}
	}
}
