namespace Game.Rewards
{
	/// <summary>
	/// A component that keeps one kind of the player's rewards (the inventory, the lives, the
	/// economy's balances, the characters, the avatars). RewardFacade collects them all at start.
	/// </summary>
	public interface IRewardManager
	{
	}
}
