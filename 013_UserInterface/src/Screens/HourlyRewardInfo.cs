/*
 * Shows a paged info screen for the hourly reward tiers. currentIndex is the visible page, changed
 * by the left and right buttons or by dragging the panel. The highest reachable index is
 * TierCount-1 when manager.ReachedTopTier is true and TierCount-2 otherwise. A page change slides
 * the panel and loads the description for that page, fading it in after SwipeAnimTime. A drag
 * attaches stage move and end handlers, follows the finger in manager-scaled coordinates, and on
 * release either changes page or animates the panel back into place.
 */
#region

using System;
using System.Runtime.CompilerServices;
using Game.Components;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.MovieClips;
#endregion

namespace UserInterface.Screens
{
	public class HourlyRewardInfo : UIMenu
	{
		public TemplateBg bg;
		public Textfield  textTitle;
		public Textfield  textDesc;
		public UIButton   btnLeft;
		public UIButton   btnRight;
		public UIButton   btnClose;
		public HourlyRewardInfoPanel panel;

		PageDots pageDots;
		/// <summary>
		/// Used as the delay before the description fades back in after a swipe.
		/// </summary>
		const float SwipeAnimTime = 400f;
		int currentIndex;

		public int TierCount { get; private set; }

		HourlyRewardManager manager;
		#region Initialization

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnAddedToStage(object sender, EventArgs e)
		{
			base.OnAddedToStage(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void StartShowAnimation()
		{
			var origPos = panel.position;
			// Places the panel at the stage's right edge and keeps its y.
			panel.position = new Point(stage.StageWidth, origPos.y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SwipeAnimatePanel(bool toTheLeft)
		{
			var origPos = panel.position;
			// The target x is half the panel width beyond the screen's own x, to the left or the
			// right depending on toTheLeft.
			SAS.UI.Animation.Tween.Play(panel, TweenAnimations.Movement.Type.X, new Vector2(origPos.x, toTheLeft ? -position.x - panel.width * 0.5f : position.x + panel.width * 0.5f), 0, 0.4f)
				 .AddEase(CurveType.CubicEaseInOut);
			// The key suffix is currentIndex+1, so index 0 loads
			// "HourlyReward.StrHourlyInfoDesc1".
			textDesc.text = AssetLibrary.GetString("HourlyReward.StrHourlyInfoDesc" + (currentIndex + 1));
			textDesc.wordWrap = true;
			textDesc.width = 580;
			textDesc.x = position.x;
			textDesc.center();

			SAS.UI.Animation.Tween.Play(textDesc, TweenAnimations.Alpha.Type, 0, 1, 0.2f).AddDelay(SwipeAnimTime);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Panel_TouchBegin(object sender, TouchEventArgs touchEvent)
		{
			stage.TouchMove += Stage_TouchMove;
			stage.TouchEnd  += Stage_TouchEnd;

			// Stage coordinates are divided by manager.Scale before the offset is taken. For
			// example, StageX 600 at Scale 2 with panel.x -100 gives 300-(-100) = 400.
			panel.touchOffsetX = (int)Math.Round((touchEvent.StageX / manager.Scale) - panel.x);
			panel.touchOffsetY = (int)Math.Round((touchEvent.StageY / manager.Scale) - panel.y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Stage_TouchMove(object sender, TouchEventArgs touchEvent)
		{
			// x is clamped to the range -740 to 0, so a drag to -800 ends at -740.
			panel.x = (int)Math.Round(touchEvent.StageX / manager.Scale) - panel.touchOffsetX;

			if      (panel.x > 0     ) panel.x = 0;
			else if (panel.x < -740  ) panel.x = -740;
			
			// The description stays hidden during the drag; CenterPanel or the next swipe brings
			// it back.
			textDesc.alpha = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Stage_TouchEnd(object sender, TouchEventArgs touchEvent)
		{
			stage.TouchMove -= Stage_TouchMove;
			stage.TouchEnd  -= Stage_TouchEnd;

			// A release at x = -400 passes both -400 <= -225 and -400+100 <= -250, so it pages
			// right if below the limit. The left branch needs x-100 >= -250, i.e. x >= -150, and
			// an index above 0. A release at -300 matches neither and recenters.
			if      (panel.x <= -225 && (panel.x + 100 <= -250 || panel.x + 100 <= panel.x) && currentIndex < (manager.ReachedTopTier ? TierCount - 1 : TierCount - 2))
			{
				BtnRight_TouchTap(null, null);
			}
			else if (panel.x >= -225 && (panel.x - 100 >= -250 || panel.x - 100 >= panel.x) && currentIndex > 0)
			{
				BtnLeft_TouchTap(null, null);
			}
			else CenterPanel();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void CenterPanel()
		{
			// Tweens the panel to -currentIndex*panel.SceneWidth and restores the description's
			// alpha when the tween completes.
			SAS.UI.Animation.Tween.Play(panel.Identify("InfoPanel"), TweenAnimations.Movement.Type.X, new Vector2(panel.x, -currentIndex * panel.SceneWidth), 0, 0.1f)
				 .AddEase(CurveType.CubicEaseOut).OnLifecycleEvent(TweenLifecycle.OnComplete, () => textDesc.alpha = 1);
		}

		#endregion

		#region Button Listeners

		[MethodImpl(MethodImplOptions.NoInlining)]
		void BtnRight_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			// The index is incremented before the check. With TierCount 5 and the top tier not
			// reached the limit is 3, so moving from 2 to 3 disables the right button.
			if (++ currentIndex >= (manager.ReachedTopTier ? TierCount - 1 : TierCount - 2))
				btnRight.MouseEnabled = false;
			btnLeft.MouseEnabled  = true;

			SwipeAnimatePanel(toTheLeft: true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void BtnLeft_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			// The index is decremented first, and reaching 0 disables the left button.
			if (-- currentIndex <= 0)
				btnLeft.MouseEnabled = false;
			btnRight.MouseEnabled = true;

			SwipeAnimatePanel(toTheLeft: false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			StartHideAnimationClose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void StartHideAnimationClose()
		{
			// The screen and its background are hidden and stop taking input at once; the pop from
			// MenuStack follows after a 0.2 delay.
			opacity    = 0f;
			UIClickable = false;

			bg.opacity             = 0f;
			bg.MouseEnabled        = false;

			this.AddAfterDelayTillRemoved(0.2f, () =>
			{
				MenuStack.Pop();
			});
		}

		#endregion

		#region Clean up

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
			base.OnRemovedFromStage(sender, e);
		}

		#endregion
	}
}
