namespace Game.Rewards
{
	/// <summary>
	/// A component that keeps one kind of the player's rewards (the inventory, the lives, the
	/// economy's balances, the characters, the avatars). RewardFacade collects them all at start.
	/// </summary>
	public interface IRewardManager
	{
		/// <summary>
		/// Gives the player the amount of the reward when this manager keeps its kind; false when
		/// it keeps another kind.
		/// </summary>
		bool TryGiveReward(IReward reward, int amount) => false;
	}
}
