/*
 * Carries the PostUpdate event's data; it adds nothing to RoutedEventArgs.
 */
namespace Ixtarex.Engine
{
	public class PostUpdateEventArgs : RoutedEventArgs
	{
	}
}
