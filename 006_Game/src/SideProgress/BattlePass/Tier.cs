/*
 * A tier of the track, pairing a premium RewardOne and a free RewardTwo that share its order.
 * Unlock derives the tier's lock from its order against the claim level, then sets the rewards'
 * states from it. The data-driven constructor sets the states straight from granted flags instead.
 */
using Ixtarex.Engine;
using Ixtarex.Templates;
using Game.Online;
using Game.Rewards;

namespace Game.SideProgress.BattlePass
{
    public class Tier
    {
        private int order;

        private bool isUnlocked;

        private ExtraReward rewardOne;

        private FreeReward rewardTwo;

        private bool isPhotoReward;

        public int Order
        {
            get { return order; }
            private set { order = value; }
        }

        public bool IsUnlocked
        {
            get { return isUnlocked; }
            private set { isUnlocked = value; }
        }

        public ExtraReward RewardOne
        {
            get { return rewardOne; }
            private set { rewardOne = value; }
        }

        public FreeReward RewardTwo
        {
            get { return rewardTwo; }
            private set { rewardTwo = value; }
        }

        public bool IsPhotoReward
        {
            get { return isPhotoReward; }
            internal set { isPhotoReward = value; }
        }

        public Tier(int order)
        {
            this.order = order;
            // Both rewards take the tier's order, which tracking later reports as the income step.
            rewardOne = new ExtraReward(order);
            rewardTwo = new FreeReward(order);
        }

        /// <summary>
        /// The tokens the tier needs; 0 for a tier made from its order alone.
        /// </summary>
        public int RequiredTokens { get; }

        /// <summary>
        /// A tier of an event's track: its free and premium rewards, the tokens it needs, and which
        /// of its rewards are granted already.
        /// </summary>
        public Tier(QuantifiedReward freeReward, QuantifiedReward paidReward, int requiredTokens, bool freeRewardGranted, bool paidRewardGranted, int order) : this(order)
        {
            RequiredTokens = requiredTokens;
            rewardTwo.QuantifiedReward = freeReward;
            rewardOne.QuantifiedReward = paidReward;
            // The tier's lock follows only the free reward's granted flag, so a paid reward
            // granted alone leaves the tier locked.
            IsUnlocked = freeRewardGranted;
            RewardTwo.Unlock(freeRewardGranted);
            RewardOne.Unlock(paidRewardGranted);
        }

        public void Unlock(bool isBattlePassPurchased, int rewardClaimLevel)
        {
            // For example, order 3 with a claim level of 5 unlocks the tier, while order 6 stays
            // locked.
            IsUnlocked = order <= rewardClaimLevel;
            // The premium reward counts as claimed only when the tier is reached and the pass is
            // bought; the free one only needs the tier reached.
            RewardOne.Unlock(IsUnlocked && isBattlePassPurchased);
            RewardTwo.Unlock(IsUnlocked);
        }
    }
}
