namespace Ixtarex.Engine
{
	/// <summary>
	/// Static holder for GameObject extension methods.
	/// </summary>
	public static class GameObjectExtension
	{
		/// <summary>
		/// Turns the object on, so that its components start (an effect object plays).
		/// </summary>
		public static void Start(this GameObject gameObject)
		{
			gameObject.SetActive(true);
		}

		/// <summary>
		/// Turns the object off, so that its components are deactivated.
		/// </summary>
		public static void Stop(this GameObject gameObject)
		{
			gameObject.SetActive(false);
		}
	}
}
