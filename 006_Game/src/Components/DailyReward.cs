using System;
using Ixtarex.Engine;

namespace Game.Components
{
	/// <summary>
	/// The daily reward on the player's object: raises OnDailyLoginAcquired when the day's login
	/// reward is taken, so the notification controller can set the next reminder.
	/// </summary>
	[Component("Components/DailyReward")]
	public class DailyReward : Component
	{
		public event EventHandler OnDailyLoginAcquired;
	}
}
