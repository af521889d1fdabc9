namespace Ixtarex.Engine.Utils
{
	/// <summary>
	/// The one shared instance of T, made on first use.
	/// </summary>
	public static class SingletonMono<T> where T : class, new()
	{
		private static T instance;

		public static T Instance => instance ??= new T();
	}
}
