/*
 * Notification key formats; only None, with value zero, is defined.
 */
namespace Ixtarex.Engine
{
	public enum NotificationKeyFormat
	{
		None = 0,
	}
}
