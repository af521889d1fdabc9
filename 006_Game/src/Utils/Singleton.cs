/*
 * A self-typed generic base: T must derive from it and have a parameterless constructor.
 */
namespace Game.Utils
{
	public abstract class Singleton<T> where T : Singleton<T>, new()
	{
		protected static T instance;

		protected Singleton() { }

		public static T Instance { get; }
	}
}
