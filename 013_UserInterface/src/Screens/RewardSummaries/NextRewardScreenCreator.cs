using Game.Rewards;

namespace UserInterface.Screens.RewardSummaries
{
	/// <summary>
	/// Holds the current reward screen, which can only be set; Create hands it on.
	/// </summary>
	public class NextRewardScreenCreator: Creator<RewardScreen>
	{
		public NextRewardScreenCreator(Data data) : base(data)
		{
		}

		public override RewardScreen Create() => currentRewardScreen;

		public RewardScreen CurrentRewardScreen
		{
			set => currentRewardScreen = value;
		}

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		RewardScreen currentRewardScreen;
	}
}
