
/*
 * Shower for the no-reward case, where ShowReward always throws.
 */
namespace UserInterface.Screens.RewardSummaries
{
	public class EmptyRewardShower: RewardShower
	{
		public override void ShowReward()
		{
			throw new System.Exception("Show empty reward?");
		}
	}
}
