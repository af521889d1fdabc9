using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	public static class GameObjectStateExtension
	{
		/// <summary>
		/// The object enters the given state: the state's component is added, once.
		/// </summary>
		public static void ChangeState<TState>(this GameObject gameObject) where TState : Component
		{
			if (!gameObject.GetComponents<TState>().Any())
				gameObject.AddComponent<TState>();
		}
	}
}
