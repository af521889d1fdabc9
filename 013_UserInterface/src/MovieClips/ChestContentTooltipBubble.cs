/*
 * Shows a list of rewards in a vertical scroll container as a bubble that fades in and can fade
 * out and dispose itself. Both animations share one cancellation token, so starting either one, or
 * leaving the stage, cancels the tween that is running. Alpha is reset to 0 on each add, so the
 * bubble stays hidden until StartShowAnimation runs. With the destroy flag set, the fade-in chains
 * straight into StartHideAnimation.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Components;
using Timer = System.Timers.Timer;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Templates;
using static Ixtarex.Engine.Resources;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;
using Game.DataTables;
using Game.Rewards;
using UserInterface.Buttons;
using Ixtarex.Logs;
using Newtonsoft.Json;

namespace UserInterface.MovieClips
{
	[RuntimeExecutable("UserInterface.MovieClips", "MovieClip")]
	public partial class ChestContentTooltipBubble : global::Ixtarex.Engine.UI.Controls.Control
	{
		/// <summary>
		/// Fade length and the pause before hiding, in milliseconds. A self-destroying
		/// bubble fades in over AnimTime, holds for DelayTime, then fades out over AnimTime: 200 +
		/// 3000 + 200 = 3400 in all.
		/// </summary>
		private const float AnimTime = 200;
		private const float DelayTime = 3000;

		public ScrollRectEx ContainerRewards;

		/// <summary>
		/// Invoking it cancels the current alpha tween. Each new tween replaces it, and it is null
		/// until the first one starts.
		/// </summary>
		private TweenCancellationToken cancellationToken;
		private List<QuantifiedReward> quantifiedRewards;



		/// <summary>
		/// default constructor
		/// </summary>
		public ChestContentTooltipBubble()
		{
			base.AddedToStage += ChestContentTooltipBubble_AddedToStage;
			base.RemovedFromStage += ChestContentTooltipBubble_RemovedFromStage;

			// The default constructor only makes an empty list and does not call Init, so
			// ContainerRewards.Vertical is not set here.
			quantifiedRewards = new List<QuantifiedReward>();
		}

		public ChestContentTooltipBubble(List<QuantifiedReward> quantifiedRewards, float X = 0f, float Y = 0f)
		{
			base.AddedToStage += ChestContentTooltipBubble_AddedToStage;
			base.RemovedFromStage += ChestContentTooltipBubble_RemovedFromStage;
			
			Init(quantifiedRewards);

			// set position
			this.X = X;
			this.Y = Y;
		}

		public void Init(List<QuantifiedReward> quantifiedRewards)
		{
			this.quantifiedRewards = quantifiedRewards;

			this.ContainerRewards.Vertical = true;
		}

		private void ChestContentTooltipBubble_AddedToStage(object sender, EventArgs e)
		{
			this.Alpha = 0;
		}

		private void ChestContentTooltipBubble_RemovedFromStage(object sender, EventArgs e)
		{
			cancellationToken?.Invoke();
		}

		public void StartShowAnimation(bool DestroyAfterHideBool)
		{
			// Content and layout are recalculated before the fade-in, so the rewards are already
			// arranged when the bubble becomes visible.
			this.ContainerRewards.RecalcContent();
			this.ContainerRewards.ArrangeScrollerVertically();
			this.UpdateLayout();

			cancellationToken?.Invoke();
			cancellationToken = this.TweenAlpha(1, AnimTime, EaseType.CubicOut, onComplete: (object a) =>
			{
				if (DestroyAfterHideBool)
				{
					StartHideAnimation(DestroyAfterHideBool);
				}
			});
		}

		public void StartHideAnimation(object DestroyAfterHideBool)
		{
			cancellationToken?.Invoke();

			// With a false flag the bubble only fades to 0 and stays attached, so a later
			// StartShowAnimation can bring it back.
			cancellationToken = this.TweenAlpha(0, AnimTime, EaseType.CubicOut, delay: DelayTime, onComplete: (object a) =>
			{
				// The unboxing cast needs a boxed bool; any other type throws when the tween
				// completes.
				if ((bool)DestroyAfterHideBool)
				{
					this.Dispose();
				}
			});
		}
	}
}
