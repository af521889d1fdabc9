using Game.Components;

namespace Game.Rewards
{
	/// <summary>
	/// Something the player can be given: a character, a currency, a photo, a timed item...
	/// </summary>
	public interface IReward
	{
		string Id { get; }

		/// <summary>
		/// How many of it one reward gives; a reward that has no amount of its own gives one.
		/// </summary>
		int Amount => 1;

		/// <summary>
		/// Gives the player the amount of this reward, through the game's reward managers.
		/// </summary>
		void Receive(int amount) => Find.First<RewardFacade>().ProcessRewards(new[] { new QuantifiedReward(this, amount) });
	}
}
