using System;
using System.Collections.Generic;
using Game.DataTables;
using Game.Items.AdTokens;
using Game.Online;
using Game.Rewards;
using Game.SaveData;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Lottery
{
    [Component("Lottery/LotteryRewardGiver", false)]
    public class LotteryRewardGiver : PricedRewardGiver<LotteryToken, QuantifiedReward>, IFastAccess
    {
        private RewardFacade rewardFacade;
        private OnlineOnlyComponent onlineOnly;
        private ConfigDataTable configDataTable;

        private IReadOnlyDictionary<Data.LotterySetupId, Data.LotterySetup> setups;

        private Data.LotterySetup currentSetup;

        [ProcessProperty, DebugProperty] 
        public Data.LotterySetup CurrentSetup { get => currentSetup; private set => currentSetup = value; }

        /// <summary>
        /// Write-only: takes a setup id string. An id missing from setups throws ArgumentException
        /// and leaves CurrentSetup unchanged; assigning before OnStart throws on null setups.
        /// </summary>
        [ProcessProperty] private string CurrentSetupId
        {
            set
            {
                if (!setups.TryGetValue(new Data.LotterySetupId(value), out var setup))
                {
                    throw new ArgumentException("Unregistered lottery setup id: " + value, nameof(value));
                }

                CurrentSetup = setup;
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            rewardFacade = Game.Libraries.GameLibrary.Instance.RewardFacade;
            
            onlineOnly = GetComponent<OnlineOnlyComponent>();
            configDataTable = ConfigLibrary.Data;

            // Both setups are built from the same LotteryWheel table, each under its own id.
            setups = new Dictionary<Data.LotterySetupId, Data.LotterySetup>
            {
                {new Data.LotterySetupId("LOTTERY_WHEEL_00"), new LotterySetupBuilder(configDataTable.LotteryWheel, rewardFacade).Build(new Data.LotterySetupId("LOTTERY_WHEEL_00"))},
                {new Data.LotterySetupId("LOTTERY_WHEEL_ABYSS"), new LotterySetupBuilder(configDataTable.LotteryWheel, rewardFacade).Build(new Data.LotterySetupId("LOTTERY_WHEEL_ABYSS"))}
            };

            // Starts on the LOTTERY_WHEEL_00 setup until CurrentSetupId assigns another.
            CurrentSetup = setups[new Data.LotterySetupId("LOTTERY_WHEEL_00")];
        }

        /// <summary>
        /// Tracking applies the reward here by running Do with its quantity.
        /// </summary>
        protected override void TrackReward(QuantifiedReward reward)
        {
            reward.Reward.Do(reward.Amount);
        }
    }
}
