/*
 * Binds one bundle-item slot of the summary movie clip to a reward. The two-argument Init only
 * looks up the slot's icon and amount text field by index, which is enough to make IsInitialized
 * true. The three-argument Init does that lookup first and then writes the reward amount and shows
 * both clips.
 */
using System;
using Game.Rewards;
using UserInterface.MovieClips;

namespace UserInterface.Screens.RewardSummaries
{
	public class BundleItemIconInitializer
	{
		public Ixtarex.Engine.UI.Flash.Text.Textfield Amount
		{
			get => amount;
			private set => amount = value;
		}

		public Ixtarex.Engine.UI.Flash.Display.MovieClip Icon
		{
			get => icon;
			private set => icon = value;
		}

		public bool IsInitialized => amount is not null;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		Ixtarex.Engine.UI.Flash.Text.Textfield amount;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		Ixtarex.Engine.UI.Flash.Display.MovieClip icon;
		float? scale;

		public void Init(Ixtarex.Engine.UI.Flash.Display.MovieClip bundleItems, int index, Game.Rewards.QuantifiedReward reward)
		{
			Init(bundleItems, index);
			Init(reward);
		}

		public void Init(Ixtarex.Engine.UI.Flash.Display.MovieClip bundleItems, int index)
		{
			// Slot names are one-based, so index 0 reads item_1 and pri_amount_1.
			var itemIndex = index + 1;
			Icon = (Ixtarex.Engine.UI.Flash.Display.MovieClip) ((Ixtarex.Engine.UI.Flash.Display.MovieClip) bundleItems[$"item_{itemIndex}"])["fit_icon"];
			Amount = (Ixtarex.Engine.UI.Flash.Text.Textfield) bundleItems[$"pri_amount_{itemIndex}"];
		}

		void Init(QuantifiedReward reward)
		{
			var source = amount;
			string text;
			// Amounts up to and including 1000 stay plain. Larger ones are grouped with the
			// current culture's separator, so 12345 becomes 12,345 in en-US, and the text field is
			// rescaled.
			if (reward.Amount <= 1000)
				text = reward.Amount.ToString();
			else
			{
				const string DIGIT_GROUP = "{0:#,0}";
				scale ??= 2.775f;
				var scaleX = scale.Value;
				amount.ScaleX = amount.ScaleY = scaleX;
				text = String.Format(DIGIT_GROUP, reward.Amount);
			}

			source.Text = text;

			SetVisible(true);
		}

		void SetVisible(bool isVisible)
		{
			amount.Visible = isVisible;
			icon.GetChildAt(0).Visible = isVisible;
		}
	}
}
