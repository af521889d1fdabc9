namespace Game.DataTables
{
	/// <summary>
	/// The kind of a notification table row, as the notification controller picks the daily-login
	/// row; a row that names none is of no kind.
	/// </summary>
	public enum Setting
	{
		NONE,
		DAILY_LOGIN,
	}
}
