namespace Game.Components
{
	using System;

	/// <summary>
	/// Converts device times to the Pacific time zone, in which the game reads local times.
	/// </summary>
	public static class TimeOffset
	{
		private static readonly TimeZoneInfo Pacific = FindPacific();

		/// <summary>
		/// The given time as a time in the Pacific zone (standard or daylight, as on that date).
		/// </summary>
		public static DateTimeOffset ConvertToPST(DateTime time)
		{
			return TimeZoneInfo.ConvertTime(new DateTimeOffset(time), Pacific);
		}

		private static TimeZoneInfo FindPacific()
		{
			try
			{
				return TimeZoneInfo.FindSystemTimeZoneById("America/Los_Angeles");
			}
			catch (TimeZoneNotFoundException)
			{
				// Without a time-zone database, Pacific standard time: UTC-8.
				return TimeZoneInfo.CreateCustomTimeZone("PST", TimeSpan.FromHours(-8), "PST", "PST");
			}
		}
	}
}
