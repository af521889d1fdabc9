namespace Ixtarex.Engine
{
	/// <summary>
	/// The number on the application's icon, kept by the notification system.
	/// </summary>
	public class BadgeManager
	{
		readonly INotificationSystem system;

		public BadgeManager(INotificationSystem system)
		{
			this.system = system;
		}

		public int Count
		{
			get { return system.BadgeNumber; }
			set { system.BadgeNumber = value < 0 ? 0 : value; }
		}
	}
}
