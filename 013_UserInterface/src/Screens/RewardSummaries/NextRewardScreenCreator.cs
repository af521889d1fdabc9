using Game.Rewards;

namespace UserInterface.Screens.RewardSummaries
{
	/// <summary>
	/// Holds the current reward screen, which can only be set.
	/// </summary>
	public class NextRewardScreenCreator: Creator<RewardScreen>
	{
		public RewardScreen CurrentRewardScreen
		{
			set => currentRewardScreen = value;
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		RewardScreen currentRewardScreen;
	}
}
