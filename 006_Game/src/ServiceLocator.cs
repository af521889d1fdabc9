using Game.Components;

namespace Game
{
	/// <summary>
	/// Finds a service of the game: the world's component that is of the type or implements it.
	/// </summary>
	public static class ServiceLocator
	{
		public static T Get<T>() where T : class => Find.First<T>();
	}
}
