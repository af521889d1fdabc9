/*
 * Reminder clip tied to a home panel character button. It refreshes its data once in the
 * constructor and then on every Ticker tick. The tick subscription lasts until the bubble leaves
 * the stage. Only the constructor subscribes, so after that first removal the reminder stops
 * refreshing even if the bubble returns.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.Utils;
using Ixtarex.Engine.UI;
using UserInterface.Components;
using static Ixtarex.Engine.Resources;
using Game.VFX;
using Game.AI;
using Game.DataTables;
using UserInterface.Buttons;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Logs;
using System.Timers;
using Timer = System.Timers.Timer;

namespace UserInterface.MovieClips
{
	[RuntimeExecutable("UserInterface.MovieClips", "MovieClip")]
	public partial class HomePanel_ActionReminder : Ixtarex.Engine.UI.Flash.Display.MovieClip
	{
		public UserInterface.MovieClips.HomePanel_ActionReminderText textReminder;
		private HomePanel_CharacterButton bubble;
		
		public HomePanel_ActionReminder(HomePanel_CharacterButton bubble)
		{
			this.bubble = bubble;

			this.TouchTap += HomePanel_ActionReminder_TouchTap;
			this.bubble.RemovedFromStage += Bubble_RemovedFromStage;

			// RefreshData runs on every tick, so its cost is paid once per tick for as long as the
			// subscription lasts.
			Ticker.Instance.Tick += Instance_Tick;

			RefreshData();
		}

		private void Bubble_RemovedFromStage(object sender, EventArgs e)
		{
			Ticker.Instance.Tick -= Instance_Tick;
		}

		private void HomePanel_ActionReminder_TouchTap(object sender, TouchEventArgs touchEvent)
		{
		}

		private void Instance_Tick(object sender, EventArgs e)
		{
			RefreshData();
		}

		/// <summary>
		/// Fills the reminder's text from the bubble's character.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshData()
		{
		}
	}
}
