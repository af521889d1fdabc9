namespace UserInterface.MovieClips
{
	using System;

	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Ixtarex.Util;

	using Game;
	using Game.Scripts;



	/// <summary>
	/// Chest milestone icon. OnAnimationEnded fires once, when the clip reaches its last frame.
	/// </summary>
	public class IconChestMilestoneEvent : MovieClip
	{
		public Action OnAnimationEnded;

		public IconChestMilestoneEvent()
		{
		}

		public void PlayBounce()
		{
		}

		public void ShowCompleted()
		{
		}

		public void PlayCompleted()
		{
		}

		public void PlaySwitch()
		{
		}

		void IconChestMilestoneEvent_EnterFrame(object sender, EventArgs e)
		{
			// On the last frame, looping stops and this handler unsubscribes itself before the
			// callback runs.
			if(CurrentFrame == TotalFrames)
			{
				Loop = false;

				EnterFrame -= IconChestMilestoneEvent_EnterFrame;

				// if event callback is set then callback
				if(OnAnimationEnded != null)
				{
					Action callback = OnAnimationEnded;
					// Cleared before the call, so each assignment fires at most once and must be
					// set again for the next animation.
					OnAnimationEnded = null;
					callback();
				}
			}
		}
	}
}
