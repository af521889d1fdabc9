namespace Game.Online
{
	/// <summary>
	/// The daily reward state the server's daily reward test sends back as JSON.
	/// </summary>
	public class DailyRewardsHolder
	{
		public int yearIndex;
		public int monthIndex;
		public int weekIndex;
		public int dayIndex;
		public int nextAvailableDay;
		public int lastAcceptedDay;
		public int steps;
	}
}
