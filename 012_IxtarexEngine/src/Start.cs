namespace Ixtarex.Engine
{
	/// <summary>
	/// Raised on a world's nodes when the world starts playing.
	/// </summary>
	public static class Start
	{
		public static readonly RoutedEvent<StartEventArgs> On = new RoutedEvent<StartEventArgs>(nameof(Start));
	}
}
