/*
 * Carries no data: stopping has nothing to report beyond the event.
 */
namespace Ixtarex.Engine
{
	public class StopEventArgs : RoutedEventArgs
	{
	}
}
