/*
 * Encouragement popup that, when added to the stage, builds the SingleBrick clip, plays it and
 * plays the NoEncouragement sound. It removes itself from its parent when that clip's animation
 * ends.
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
	public class Encouragement_Small : UserInterface.MovieClips.EncouragementText
	{
		
		public Encouragement_Small()
		{
			base.AddedToStage += Encouragement_Small_AddedToStage;
		}

		private void Encouragement_Small_AddedToStage(object sender, EventArgs e)
		{
			CreateText();
			PlaySfx();
		}

		private void CreateText()
		{
			MovieClip display = new MovieClip(this.GetLinkedDisplayObject("SingleBrick"));
			display.GotoAndPlay("pre");
			// The second GotoAndPlay moves the playhead again, so playback runs from loopNotEnough
			// rather than from pre.
			display.GotoAndPlay("loopNotEnough");
			display.AddEventListener(AnimationEvent.END, movie => this.Parent.RemoveChild(this));
		}
		
		private void PlaySfx()
		{
			// When there is no AudioManager instance, the null-conditional skips the sound and
			// nothing else changes.
			Game.Components.AudioManager.Instance?.OnEvent(SfxName.NoEncouragement);
		}
	}
}
