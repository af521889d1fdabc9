using Game.Components;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Finds a service of the game: the world's component that is of the type or implements it, else
	/// the application's system of that type.
	/// </summary>
	public static class Services
	{
		public static T Get<T>() where T : class
		{
			return Find.First<T>() ?? GameApplication.Instance?.FindSystem<T>();
		}

		/// <summary>
		/// The game's own registries.
		/// </summary>
		public static GameServices Game { get; } = new GameServices();
	}
}
