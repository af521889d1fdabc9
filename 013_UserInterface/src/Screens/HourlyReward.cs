/*
 * Shows the hourly reward screen: a progress bar, a set of text-progress clips (one per loaded
 * tier), a character and a chest animation, and claim, info and close buttons. HourlyRewardManager
 * holds the state the screen reads (ProgressPercent, ProgressLoaded, ProgressPercentLoaded,
 * CanReceiveReward, ShowAnim, ChestRewardAmount). UpdateState copies that state onto the buttons,
 * bubble and cursor texts. A claim picks a random animation length from the loaded tier, asks the
 * manager for the reward and then refreshes the screen. OnFocusOut detaches UpdateState and
 * UpdateProgressFrameScreen from the manager's onReward and onProgressUpdate events.
 */
#region

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Game.Characters;
using Game.Characters.Animators;
using Game.Components;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;
using UserInterface.Components;
using UserInterface.MovieClips;
using MC = UserInterface.MovieClips;
#endregion

namespace UserInterface.Screens
{
	public class HourlyReward : UIMenu
	{
		public Textfield textTitle;
		public Textfield textDesc;
		public Textfield textTier;
		public Textfield textTimerDesc;
		public HourlyRewardProgressBar progressBar;
		public ProgressEventCursor cursor;
		public MovieClip render_character;
		public MovieClip render_chest;
		public HourlyRewardTextProgress textProgress_0;
		public HourlyRewardTextProgress textProgress_1;
		public HourlyRewardTextProgress textProgress_2;
		public HourlyRewardTextProgress textProgress_3;
		public HourlyRewardTextProgress textProgress_4;
		public HourlyRewardTextProgress textProgress_5;
        
		/// <summary>
		/// Each entry is matched by its progressLoaded against manager.ProgressLoaded to find the
		/// clip for the current tier.
		/// </summary>
		List<HourlyRewardTextProgress> textProgressGroub;
		public Textfield textFull;
		public Textfield textProgress;
		public MovieClip bubble;
		public MovieClip iconSc;
		public MovieClip iconSc_big;
		public IconBoosterGlow iconBooster;
		public Textfield textBoosterAmount;

		public TemplateBg  bg;
		public UIButton    btnInfo;
		public UIButton    btnClaim;
		public UIButton    btnClose;

		public UITimer     timer;
		Sprite             stars;

		HourlyRewardManager manager;

		CharacterAnimationController charAnim;
		EmbeddedAnimatorComponent    chestAnim;        

		List<object>        fadeObjects;
		CancellationTokenSource cts;
		TweenCancellationToken  tcts;

		#region Initialization

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnAddedToStage(object sender, EventArgs e)
		{
			base.OnAddedToStage(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		async void ShowProgressAnimation()
		{
			// Bounce-eases the cursor counter's scale tween toward 1.
			cursor.counter.Tween(2f, 1f).EaseBounce().ParameterTween<float>("scale", 1f);
            
			HourlyRewardTextProgress res = textProgressGroub.Find(p => p.progressLoaded == manager.ProgressLoaded);

			// The tier clip's progress animation only starts while a reward can be received.
			if (manager.CanReceiveReward)
			{
				res.StartProgressAnimation(manager.ProgressPercentLoaded, manager.ProgressLoaded);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void UpdateAnimations()
		{
			render_character.GotoAndPlay(1);

			render_chest.PlayFromFragment();
			// The OnEnterFrame subscription lets ChestAnim_EventHandlers inspect every frame of
			// the chest animation.
			chestAnim = render_chest as EmbeddedAnimatorComponent;
			chestAnim.OnEnterFrame += ChestAnim_EventHandlers;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ChestAnim_EventHandlers(object sender, AnimatorEventArgs eventArgs)
		{
			// Once the chest animator is at frame 355 or later while a reward is receivable and
			// ChestRewardAmount is 0, it jumps back to frame 300 and stops there. With any
			// non-zero amount it keeps playing.
			if ( eventArgs.AnimatorComponent.Animator.CurrentFrame >= 355 && manager.CanReceiveReward)
			{
				if (manager.ChestRewardAmount == 0)
				{
					eventArgs.AnimatorComponent.Animator.Goto(300);
					eventArgs.AnimatorComponent.Animator.Stop();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void ProgressEventScreen_ProgressBarValueChange(object sender, EventArgs e)
		{
            // Progress is reloaded first, so the bar receives a fresh ProgressPercent.
            manager.LoadProgress();
            progressBar.UpdateValue(manager.ProgressPercent);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateProgressFrameScreen(object sender, EventArgs e)
        {
            // Runs before the lookup, so the Find and the switch below both read ProgressLoaded as
            // it stands after this call.
            manager.ValidateProgressLoaded(true);

            var res = textProgressGroub.Find(p => p.progressLoaded == manager.ProgressLoaded);

            // Tier 1 jumps the clip to its "worm" label and tier 2 to "bunny". Any other tier
            // keeps its current frame. Every tier then starts the progress animation.
            switch (manager.ProgressLoaded)
            {
                case 1:
                    res.GotoAndPlay("worm");
                    break;
                case 2:
                    res.GotoAndPlay("bunny");
                    break;
                default:
                    break;
            }
            res.StartProgressAnimation(manager.ProgressPercentLoaded, manager.ProgressLoaded);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		void UpdateState()
		{
			progressBar.UpdateValue(manager.ProgressPercent);

			// While ShowAnim is true, all three buttons are hidden (alpha 0) and ignore input. The
			// bar value above is still updated.
			if (manager.ShowAnim)
			{
				btnClaim.alpha        = 0f;
				btnClaim.MouseEnabled  = false;

				btnClose.alpha        = 0f;
				btnClose.MouseEnabled   = false;

				btnInfo.alpha        = 0f;
				btnInfo.MouseEnabled   = false;
			}
			else
			{
				this.DisableAndFadeMultiple(false, null, fadeObjects, 0f, 0.2f);

				if (manager.CanReceiveReward)
				{	
					textDesc.text       = AssetLibrary.GetString("StrHourlyDesc");
					btnClaim.alpha      = 1f;
					btnClaim.MouseEnabled = true;

					bubble.alpha        = 1f;

					// With a health boost active, the countdown timer is set to the boost's init
					// time.
					if (PersistentData.GetInstance().HealthBoostActive)
						timer.currentCountDown.GameTime = PersistentData.GetInstance().HealthBoostInitTime;

					// Reveals cursor texts at indices 0 to ProgressLoaded-1. For example,
					// ProgressLoaded 3 shows indices 0, 1 and 2; 0 or less shows none.
					for (int i = 0; i <= manager.ProgressLoaded - 1; i++)
						cursor.textList[i].showAllAfterFrame(0);
				}
				else
				{
					btnClaim.alpha      = 0f;
					btnClaim.MouseEnabled = false;

					bubble.alpha        = 0f;
				}

				btnClose.alpha       = 1f;
				btnClose.MouseEnabled  = true;

				btnInfo.alpha        = 1f;
				btnInfo.MouseEnabled   = true;
			}
		}

		#endregion

		#region Button Listeners

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ButtonInfo_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Push(manager.InfoMenu);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ButtonClaim_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			// This first value is always replaced by one of the branches below. Each branch
			// multiplies a random NextInt result by 33, e.g. ProgressLoaded 1 drawing 52 gives
			// 52*33 = 1716.
			int animationTime = manager.RNG.NextInt(20, 35) * 33;

			if (manager.ProgressLoaded < 2) 
			{
				animationTime = manager.RNG.NextInt(50, 55) * 33;
			}
			else if (manager.ProgressLoaded is 2 && manager.ProgressPercentLoaded < 1f)
			{
				animationTime = manager.RNG.NextInt(25, 45) * 33;
			}
			else
			{
				animationTime = manager.RNG.NextInt(50, 70) * 33;
			}

			// When GetReward returns -6, the screen is refreshed and the description cleared, and
			// the method returns with the progress bar still clickable.
			if (manager.GetReward(animationTime) is -6)
			{
				UpdateState();
				textDesc.text = string.Empty;

				return;
			}

            textDesc.text = string.Empty;

			UpdateState();

			// Only a claim that did not return -6 makes the progress bar unclickable.
			progressBar.UIClickable = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnEnterFrame(object sender = null, EventArgs e = null)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ButtonClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Close()
		{
			MenuStack.Pop();
		}

		#endregion

		#region Clean up

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnResize(object sender, EventArgs e)
		{
			base.OnResize(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
			base.OnRemovedFromStage(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnFocusOut(ViewsStackActionArgs<Menu> actionArgs)
		{
			// Both manager handlers are removed before the base focus-out, so manager events stop
			// updating this screen once it loses focus.
			manager.onReward -= UpdateState;

            manager.onProgressUpdate -= UpdateProgressFrameScreen;

			base.OnFocusOut(actionArgs);
		}

		#endregion
	}
}
