/*
 * Levels of notification identification: None is zero, followed by Payload and Supported.
 */
namespace Ixtarex.Engine
{
	public enum NotificationIdentification
	{
		None = 0,
		Payload,
		Supported
	}
}
