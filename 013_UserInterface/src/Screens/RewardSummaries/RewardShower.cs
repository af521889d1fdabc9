/*
 * Base for strategies that display a purchase summary's rewards. Init stores the screen and the
 * Data's reward list for the subclass, and it must run before ShowReward. BundleRewardShower's
 * override calls it first and then reads its own extra input.
 */
using System.Collections.Generic;
using Game.Rewards;

namespace UserInterface.Screens.RewardSummaries
{
	public abstract class RewardShower
	{
		protected PurchaseSummary Screen
		{
			get => screen;
			private set => screen = value;
		}

		protected IReadOnlyList<QuantifiedReward> Rewards
		{
			get => rewards;
			private set => rewards = value;
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		PurchaseSummary screen;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		IReadOnlyList<QuantifiedReward> rewards;

		public abstract void ShowReward();

		/// <summary>
		/// The screen leaves the stack: a shower that keeps something running stops it here.
		/// </summary>
		public virtual void Stop()
		{
		}

		public virtual void Init(PurchaseSummary screen, Data data)
		{
			Screen = screen;
			Rewards = data.Rewards;
		}
	}
}
