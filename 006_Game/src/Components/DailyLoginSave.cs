/*
 * Mirrors the saved daily-login progress (week, day, week type, week count and last claim time)
 * into read-only properties of a component that keeps its data across sessions.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System;

namespace Game.Components
{
	[Component("Components/DailyLoginSave", false)]
	public class DailyLoginSave : PermanentComponent<Game.SaveData.DailyLoginSaveData>, IFastAccess
	{
		public const int MaxDay = 6;
		public const int MaxWeek = 4;

		public DateTimeOffset LastClaimedDate
		{
			get;
			private set;
		}

		public int Week
		{
			get;
			private set;
		}

		public int Day
		{
			get;
			private set;
		}

		public int WeekType
		{
			get;
			private set;
		}

		public int MaxWeeks
		{
			get;
			private set;
		}

		private TimeManager TimeManager
		{
			get;
		}

		/// <summary>
		/// Copies each progress field from SaveData; the properties have private setters, so within
		/// this class this copy is the only way they change.
		/// </summary>
		private void UpdateDailyLoginProgress()
		{
			Game.SaveData.DailyLoginSaveData dailyLoginSaveData = this.SaveData;
			this.Week = dailyLoginSaveData.Week;
			this.Day = dailyLoginSaveData.Day;
			this.WeekType = dailyLoginSaveData.WeekType;
			this.MaxWeeks = dailyLoginSaveData.MaxWeeks;
			this.LastClaimedDate = dailyLoginSaveData.LastClaimedDate;
		}

		public DailyLoginSave()
		{
		}
	}
}
