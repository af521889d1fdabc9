namespace Ixtarex.Engine
{
	/// <summary>
	/// What starts: the level, the world, or both.
	/// </summary>
	public class StartEventArgs : RoutedEventArgs
	{
		public bool Level { get; set; }

		public bool World { get; set; }
	}
}
