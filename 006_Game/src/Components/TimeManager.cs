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
				return EasyOnline.GetTimeStamp();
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
				// Each assignment starts a new timer. The extra 1 ms fires just past the boundary:
				// 3 h left gives a delay of 10,800,001 ms.
				TimeUntilNextDayEndedDelayInvoke((int)(TimeUntilNextDay.TotalMilliseconds + 1));
			}
		}

		public static TimeSpan TimeUntilNextDay
		{
			get
			{
				// A temporary instance is created only to read server time.
				var now = new TimeManager().ServerNow;
				var utcNextDate = UserData.TimeUtility.CalculateNextDayStarting8AmUtc(now);
				return utcNextDate - now;
			}
		}

		private async static void TimeUntilNextDayEndedDelayInvoke(int delay)
		{
			await System.Threading.Tasks.Task.Delay(delay);

			// The field is read when the timer fires, so the last assigned callback runs, even
			// from earlier timers.
			timeUntilNextDayEnded?.Invoke();
		}
	}
}
