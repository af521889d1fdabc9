using System;
using Ixtarex.Engine;

namespace Game.Components
{
	/// <summary>
	/// The daily reward on the player's object, whose OnDailyLoginAcquired the notification
	/// controller listens to for setting the next reminder; nothing raises it (the daily login
	/// component tells of a claimed reward by its own OnRewardAcquired) and nothing adds one.
	/// </summary>
	[Component("Components/DailyReward")]
	public class DailyReward : Component
	{
		public event EventHandler OnDailyLoginAcquired;
	}
}
