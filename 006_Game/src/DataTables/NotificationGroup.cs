namespace Game.DataTables
{
	/// <summary>
	/// The group of a local notification, which the player turns on or off as a whole; its values come from the notification table as numbers.
	/// </summary>
	public enum NotificationGroup
	{
	}
}
