namespace Ixtarex.Engine
{
	/// <summary>
	/// Raised on a world's nodes when the world stops playing.
	/// </summary>
	public static class Stop
	{
		public static readonly RoutedEvent<StopEventArgs> On = new RoutedEvent<StopEventArgs>(nameof(Stop));
	}
}
