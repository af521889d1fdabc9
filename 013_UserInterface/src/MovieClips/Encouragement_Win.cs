/*
 * Encouragement popup that, once on the stage, runs a two-step TweenSequence: first a delay, then
 * an action that builds the SingleBrickWin clip and plays it. When that clip's animation ends,
 * this control leaves its parent.
 */
using System;
using Game.VFX;
using Ixtarex.Aspects;
using static Ixtarex.Engine.Resources;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.Utils;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation.Easing;
using Game.Characters;
using Game.DataTables;
using Game.Rewards;
using UserInterface.Buttons;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
	[RuntimeExecutable("UserInterface.MovieClips", "MovieClip")]
	public class Encouragement_Win : UserInterface.MovieClips.EncouragementText
	{
		
		public Encouragement_Win()
		{
			base.AddedToStage += Encouragement_Win_AddedToStage;
		}

		private void Encouragement_Win_AddedToStage(object sender, EventArgs e)
		{
			TweenSequence sequence = new TweenSequence();
			// The clip is created only after this 2400 delay step, so nothing is built during it.
			sequence.Add(delay: 2400f);
			sequence.Add(action: () =>
			{
				MovieClip display = new MovieClip(this.GetLinkedDisplayObject("SingleBrickWin"));
				display.GotoAndPlay("pre");
				display.GotoAndPlay("loopNotEnough");
				this.RemoveOnAnimationEnd(display);
			}, delay: 0);
			sequence.Play();
		}

		private void RemoveOnAnimationEnd(MovieClip x)
		{
			// Parent must still be set when the clip ends, because removal goes through it.
			x.AddEventListener(AnimationEvent.END, movie => this.Parent.RemoveChild(this));
		}
	}
}
