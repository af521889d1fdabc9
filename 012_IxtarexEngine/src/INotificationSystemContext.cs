/*
 * Describes what a notification platform offers: whether an icon badge is available, and its key
 * and endpoint formats.
 */
namespace Ixtarex.Engine
{
	public interface INotificationSystemContext
	{
		bool IconBadgeAvailable { get;}
		NotificationKeyFormat KeyFormat { get;}
		NotificationEndpointFormat EndpointFormat { get;}
	}
}
