/*
 * A reward carrying a QuantifiedReward. On claim it passes that reward to the reward facade,
 * unless the current level is a tutorial, in which case the base class has already logged an
 * error.
 */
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
        /// The reward's own quantity.
        /// </summary>
        public override int Amount => originalQuantifiedReward.Amount;

        protected override void ReceiveRewards()
        {
            base.ReceiveRewards();
            // The same tutorial check as the base class, so the grant is skipped exactly when the
            // error was logged.
            var isTutorial = TLELevelDataTable?.IsTutorial(DataHolderV2.TLE.tle_level) ?? false;
            if (!isTutorial)
            {
                // The facade takes a collection, so the single reward is wrapped in a one-element
                // array.
                rewardFacade.ProcessRewards(new[] { QuantifiedReward });
            }
        }
    }
}
