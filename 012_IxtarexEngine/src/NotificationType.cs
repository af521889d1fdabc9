/*
 * Whether a notification is local, with value 0, or remote, with value 1.
 */
namespace Ixtarex.Engine
{
	public enum NotificationType
	{
		Local = 0,
		Remote,
	}
}
