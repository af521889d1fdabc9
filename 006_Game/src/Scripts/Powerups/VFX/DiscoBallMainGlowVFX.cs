using System;
using System.Diagnostics;

using Ixtarex.Engine;
using Ixtarex.Aspects;

namespace Game.Scripts.Powerups.VFX
{
    public class DiscoBallMainGlowVFX : Component, IFastAccess
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private EmbeddedAnimatorComponent glowAnimator;

		private bool fxTimerActive;

		[System.ComponentModel.Description("Start the main glow's end animation before the target's collection with this amount.")]
		public Time ToGlowEndStateBeforeCollectionOver { set; private get; }

		public EmbeddedAnimatorComponent MainGlowAnimator
		{
			set => glowAnimator = value;
		}


		/// <summary>
		/// Example: a total delay of 1.5 s with ToGlowEndStateBeforeCollectionOver of 0.5 s plays
		/// "effect" after 1 s. A negative result plays it at once.
		/// </summary>
		public void Init(Time totalCollectionDelay)
		{
			// the default timing assumes a time before the action for the glow animation to reach its ending state
			// -> ToGlowEndStateBeforeCollectionOver

			var initDelay = totalCollectionDelay - ToGlowEndStateBeforeCollectionOver;

			if (initDelay < Time.Zero) // if the effect action is too short, start the glow's end state animation immediately
				initDelay = Time.Zero;

			glowAnimator.EventHandlers += MainGlowAnimator_EventHandlers;

			if (initDelay > Time.Zero)
			{
				fxTimerActive = true;

				glowAnimator.World.TimeManager.Add(initDelay, () =>
				{
					glowAnimator.Play("effect");
					fxTimerActive = false;
				});
			}
			else
			{
				glowAnimator.Play("effect");
			}
		}


		public override void OnUpdate()
		{
			// While "effect" plays and no delayed start is pending, the animator is kept running
			// every frame.
			if (glowAnimator.IsPlayingClip("effect") && !fxTimerActive)
				glowAnimator.Pause(false);
		}


		private void MainGlowAnimator_EventHandlers(object sender, AnimatorEventArgs e)
		{
			if (!string.Equals(e.BlockLabel, "end_block")) return;

			// When "end_block" is reached, the next block is set to the same block, so the
			// animator stays on it instead of moving on.
			e.NextBlock = e.CurrentBlock;
		}
	}
}
