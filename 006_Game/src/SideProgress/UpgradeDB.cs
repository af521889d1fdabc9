using System;
using Game.Components;

namespace Game.SideProgress
{
	public static class UpgradeDB
	{
		/// <summary>
		/// The time now on the device's clock.
		/// </summary>
		public static DateTimeOffset LocaleTimeNow => TimeManager.Instance.LocalNow;
	}
}
