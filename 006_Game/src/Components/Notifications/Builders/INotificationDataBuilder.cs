namespace Game.Components.Notifications.Builders
{
	/// <summary>
	/// Marks the classes that build local notifications from the notification table's rows, one
	/// builder a kind of notification (daily login, lives, time-limited events...).
	/// </summary>
	public interface INotificationDataBuilder
	{
	}
}
