using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Game.DataTables;
using Game.Items.AdTokens;
using Game.Online;
using Game.Rewards;
using Game.SaveData;
using Game.Tracking;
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

            rewardFacade = Game.Components.Find.First<RewardFacade>();
            
            onlineOnly = GetComponent<OnlineOnlyComponent>();
            configDataTable = Game.Components.Find.First<ConfigDataTable>();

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
        /// Tracks the reward given (AddReward gave it): its id, with its amount.
        /// </summary>
        protected override void TrackReward(QuantifiedReward reward)
        {
            TrackingManager.Track(new TrackingSystemAdapter.UriBuilder().Segment("Lottery").Segment(reward.Reward.Id).ToString(), new TrackingSystemAdapter.ParametersBuilder().Add(TrackingSystemAdapter.kAmount, reward.Amount).ToDictionary());
        }

        /// <summary>
        /// Asks the game server to use a lottery token on the current setup; no answer offline.
        /// </summary>
        protected override Task<NetworkMessage> SendUseTokenMessage()
        {
            var message = new NetworkMessage("use_lottery_token");
            message.SetParamString("setup", CurrentSetup.Id.Id);
            return EasyOnlineComponent.Instance?.Send(message) ?? Task.FromResult<NetworkMessage>(null);
        }

        /// <summary>
        /// The server's answer lets the token be used: the reward is then drawn among the current
        /// setup's segments, each as likely as its chance. None for an error answer.
        /// </summary>
        protected override QuantifiedReward ParseReward(NetworkMessage message)
        {
            if (message.GetMessageType() == NetworkMessage.MessageType.ERROR)
                return null;
            float draw = (float)System.Random.Shared.NextDouble() * CurrentSetup.Segments.Sum(segment => segment.Chance);
            return CurrentSetup.Segments.FirstOrDefault(segment => (draw -= segment.Chance) < 0)?.Reward;
        }

        /// <summary>
        /// The reward goes to the reward manager that keeps its kind; false when none keeps it.
        /// </summary>
        protected override bool AddReward(QuantifiedReward reward) => rewardFacade.TryGiveReward(reward.Reward, reward.Amount);
    }
}
