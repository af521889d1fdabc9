using Game.Boosters;
using Game.DataTables;
using Game.Items.AdTokens;
using Game.Online;
using Game.Rewards;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;

namespace Game.Components
{
    /// <summary>
    /// Hands out a Booster as the reward, with RandomBoosterToken as the price type.
    /// </summary>
    [Component("Components/RandomBoosterRewardGiver")]
    public class RandomBoosterRewardGiver : PricedRewardGiver<RandomBoosterToken, Booster>
	{
		private RewardFacade rewardFacade;
		private OnlineOnlyComponent onlineOnly;
		private ConfigDataTable configDataTable;

		private Booster currentRandomBooster;

		public Booster CurrentRandomBooster
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set
            {
                currentRandomBooster = value;
            }
		}

        private string CurrentRandomBoosterId
        {
			[MethodImpl(MethodImplOptions.NoInlining)] set
            {
                // Candidates come from the comma-separated config entry. For example, "A,B,C"
                // yields three ids, and the booster is drawn from those.
                CurrentRandomBooster = BoosterButtonOverlay.GetRandomBooster(configDataTable["VIDEO_REWARD_BOOSTER_FILTER"].strValue.Split(','));
            }
		}
        [MethodImpl(MethodImplOptions.NoInlining)] public override void OnStart()
		{
			base.OnStart();
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public void UseCurrentBooster()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] protected override void TrackReward(Booster reward)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public RandomBoosterRewardGiver()
		{
		}
    }
}
