namespace Game
{
	/// <summary>
	/// The game's services under the name the social events use: the same lookup as
	/// <see cref="Services"/>.
	/// </summary>
	public static class ServiceLocator
	{
		public static T Get<T>() where T : class => Services.Get<T>();
	}
}
