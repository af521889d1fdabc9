namespace Game.SideProgress
{
	/// <summary>
	/// The saved part of a battle pass: whether the premium pass was bought and how many tiers
	/// were claimed.
	/// </summary>
	public interface IBattlePassSaveData
	{
		bool IsBattlePassPurchased { get; }

		int RewardClaimLevel { set; }
	}
}
