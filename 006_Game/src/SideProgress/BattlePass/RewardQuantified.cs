using Game.DataTables;
using Game.Online;
using Game.Rewards;

namespace Game.SideProgress.BattlePass
{
    public class RewardQuantified : Reward
    {
        private QuantifiedReward originalQuantifiedReward;

        public RewardQuantified(int order) : base(order)
        {
        }

        public QuantifiedReward QuantifiedReward
        {
            get { return originalQuantifiedReward; }
            set { originalQuantifiedReward = value; }
        }

        /// <summary>
        /// When RewardIndex is set, the quantity comes from the level data table. Otherwise the
        /// reward's own Quantifier is used.
        /// </summary>
        public override int Amount => originalQuantifiedReward.RewardIndex.Maybe().Select(TLELevelDataTable.GetRewardQuantityByIndex).WithDefault(originalQuantifiedReward.Quantifier);

        protected override void ReceiveRewards()
        {
            base.ReceiveRewards();
            // The base class only logs, so the tutorial check is repeated here to keep anything
            // from being granted during the tutorial.
            var isTutorial = TLELevelDataTable?.IsTutorial(DataHolderV2.TLE.tle_level) ?? false;
            if (!isTutorial)
            {
                // Income is attributed to the TIER_CLAIM source.
                rewardFacade.Apply(new[] { QuantifiedReward }, Game.Tracking.SourceName.TIER_CLAIM);
            }
        }
    }
}
