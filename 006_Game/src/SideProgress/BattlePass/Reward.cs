/*
 * Base class for a battle-pass reward that keeps its order and a state. Unlock sets the state to
 * UNLOCKED or CLAIMED, and Claim sets it to CLAIMED or ENDED_CLAIMED. Only a claim outside the
 * ended state calls ReceiveRewards; here that method only logs an error on a tutorial level, and
 * subclasses add the grant.
 */
using Ixtarex.Logs;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Game.DataTables;
using Game.Online;
using Game.Rewards;

namespace Game.SideProgress.BattlePass
{
    public abstract class Reward
    {
        private static class Tags
        {
            public const string BATTLE_PASS = "BattlePass";
        }

        private static class Messages
        {
            public const string BATTLE_PASS_REWARDS_CAN_NOT_BE_CLAIMED_IN_TUTORIAL = "Battle pass rewards can not be claimed in the tutorial";
        }

        private string m_Id;

        private RewardState m_State;

        private int m_Order;

        [TemplateIgnore(true)]
        public string Id { get { return m_Id; } set { m_Id = value; } }

        public RewardState State
        {
            get { return m_State; }
            protected set { m_State = value; }
        }

        public int Order
        {
            get { return m_Order; }
            protected set { m_Order = value; }
        }

        public World World { get; }

        protected TLELevelDataTable TLELevelDataTable { get; }

        protected RewardFacade rewardFacade { get; }

        public virtual int Amount { get; }

        public Reward(int order)
        {
            m_Order = order;
        }

        public void Unlock(bool claimed)
        {
            // UNLOCKED here does not mean the tier is reached; Tier.IsUnlocked decides that.
            State = claimed ? RewardState.CLAIMED : RewardState.UNLOCKED;
        }

        public virtual void Claim()
        {
            // An ended, unclaimed reward is only marked as claimed, and nothing is granted.
            if (State == RewardState.ENDED_UNCLAIMED)
            {
                State = RewardState.ENDED_CLAIMED;
            }
            else
            {
                // The state changes before the grant runs.
                State = RewardState.CLAIMED;
                ReceiveRewards();
            }
        }

        protected virtual void ReceiveRewards()
        {
            // A missing table counts as not a tutorial, so no error is logged.
            bool isTutorial = TLELevelDataTable?.IsTutorial(DataHolderV2.TLE.tle_level) ?? false;
            if (isTutorial)
            {
                Log.Error(Tags.BATTLE_PASS, Messages.BATTLE_PASS_REWARDS_CAN_NOT_BE_CLAIMED_IN_TUTORIAL);
            }
        }
    }
}
