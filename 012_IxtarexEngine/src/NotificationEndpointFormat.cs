/*
 * Whether a notification endpoint is given as a token or as a URI.
 */
namespace Ixtarex.Engine
{
	public enum NotificationEndpointFormat
	{
		Token,
		URI,
	}
}
