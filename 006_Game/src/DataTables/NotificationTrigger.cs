using System;

namespace Game.DataTables
{
	/// <summary>
	/// When a local notification falls due: on a date at a time of day, or, going after the
	/// previous trigger, that long after it.
	/// </summary>
	public class NotificationTrigger
	{
		public DateTime Date { get; set; }
		public TimeSpan TimeOfDay { get; set; }
		public bool IsRepeating { get; set; }
		public bool GoAfterPrevious { get; set; }
	}
}
