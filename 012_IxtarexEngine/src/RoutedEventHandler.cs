namespace Ixtarex.Engine
{
	/// <summary>
	/// Handles a routed event; sender is the node that raised it.
	/// </summary>
	public delegate void RoutedEventHandler<T>(IRoutedEventNode sender, T args) where T : RoutedEventArgs;
}
