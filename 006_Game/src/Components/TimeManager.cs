namespace Game.Components
{
	using System;
	using Game.Online;
	using Ixtarex.Engine;

	using Ixtarex.Aspects;

	[Component("TimeManager", true)]
	public class TimeManager : Component, IFastAccess
	{
		private static Action timeUntilNextDayEnded;

		private static bool TimeUntilNextDayEndedInvoked;

		private static int timeUntilNextDayEndedVersion;

		/// <summary>
		/// The time manager of the running world.
		/// </summary>
		public static TimeManager Instance => Find.First<TimeManager>();

		/// <summary>
		/// A date, in ticks, that debug tools set to try the game at another time.
		/// </summary>
		public static long simulatedDate;

		/// <summary>
		/// Listeners that cooldowns leave when they end.
		/// </summary>
		public event Action TimeAdditionalListeners;

		/// <summary>
		/// Gets the now as coordinated universal time.
		/// </summary>
		/// <value>The now.</value>

		public DateTimeOffset Now
		{
			// Now returns server time. LocalNow uses the device clock instead.
			get
			{
				return ServerNow;
			}
		}

		/// <summary> Gets the local now based on local dateTimeNow</summary>
		/// <value>The now dateTime local.</value>
		public DateTimeOffset LocalNow
		{
			get
			{
				return TimeOffset.ConvertToPST(DateTime.Now);
			}
		}

		/// <summary> Gets the server now</summary>
		/// <value>The now dateTime server</value>
		public DateTimeOffset ServerNow
		{
			get
			{
				return DateTimeOffset.FromUnixTimeMilliseconds(EasyOnline.ServerTime);
			}
		}

		//=================================================================

		private EasyOnlineComponent EasyOnline
		{
			get
			{
				return GameObject.FindWithTag("GameRoot").GetComponent<EasyOnlineComponent>();
			}
		}

		public static Action TimeUntilNextDayEnded { 
			set 
			{
				timeUntilNextDayEnded = value;
				timeUntilNextDayEndedVersion++;
				// Each assignment starts a new timer. The extra 1 ms fires just past the boundary:
				// 3 h left gives a delay of 10,800,001 ms.
				TimeUntilNextDayEndedDelayInvoke((int)(TimeUntilNextDay.TotalMilliseconds + 1));
			}
		}

		/// <summary>
		/// The time as seconds since 1970 (UTC).
		/// </summary>
		public static double TimeToSecond(DateTimeOffset time) => time.ToUnixTimeMilliseconds() / 1000.0;

		public static TimeSpan TimeUntilNextDay
		{
			get
			{
				// A temporary instance is created only to read server time.
				var now = new TimeManager().ServerNow;
				var utcNextDate = CalculateNextDayStarting8AmUtc(now);
				return utcNextDate - now;
			}
		}

		/// <summary>
		/// The next 8:00 UTC after the given time: the day changes at 8:00 UTC.
		/// </summary>
		private static DateTimeOffset CalculateNextDayStarting8AmUtc(DateTimeOffset now)
		{
			var utcNow = now.ToUniversalTime();
			var next = new DateTimeOffset(utcNow.Year, utcNow.Month, utcNow.Day, 8, 0, 0, TimeSpan.Zero);
			return next > utcNow ? next : next.AddDays(1);
		}

		private async static void TimeUntilNextDayEndedDelayInvoke(int delay)
		{
			int version = timeUntilNextDayEndedVersion;
			await System.Threading.Tasks.Task.Delay(delay);

			// Only the timer started by the latest assignment invokes the callback.
			if (version == timeUntilNextDayEndedVersion)
			{
				timeUntilNextDayEnded?.Invoke();
			}
		}

		/// <summary>
		/// Debug: every level counts as unlocked.
		/// </summary>
		public bool IsDebugLevelUnlock { get; set; }

		/// <summary>
		/// Writes the player's save now, with the times it holds.
		/// </summary>
		public void Save() => PlayerSave.Instance?.Save();
	}
}
