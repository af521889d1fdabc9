using System;
using System.Collections.Generic;
using System.Linq;
using Game.Components;
using Game.DataTables;
using Game.DataTables.LotteryWheel;
using Game.Lottery.Data;
using Game.Rewards;

namespace Game.Lottery
{
    public partial class LotterySetupBuilder
    {
        private readonly RewardFacade rewardFacade;
        private readonly IReadOnlyCollection<LotteryWheelData> lotteryWheelData;

        /// <summary>
        /// Stores the wheel table rows and facade by reference; neither is copied or null-checked.
        /// </summary>
        public LotterySetupBuilder(IReadOnlyCollection<LotteryWheelData> lotteryWheelData, RewardFacade rewardFacade)
        {
            this.rewardFacade = rewardFacade;
            this.lotteryWheelData = lotteryWheelData;
        }

        /// <summary>
        /// The setup of that id: a segment for each wheel row whose RewardSetup is the id, in the
        /// table's order. A row's reward is the currency it names, else the character it names (a row
        /// of the character table), else the pool reward of its name.
        /// </summary>
        public LotterySetup Build(LotterySetupId id)
        {
            return new LotterySetup(id, lotteryWheelData.Where(row => row.RewardSetup == id.Id)
                .Select(row => new LotterySegment(new QuantifiedReward(Enum.TryParse(row.Reward, out CurrencyType currency) ? new Currency(currency) : Find.First<CharacterDataTable>()?[row.Reward] != null ? new CharacterReward { CharacterId = row.Reward } : (IReward)new RewardPoolData(row.Reward, row.RewardAmount), row.RewardAmount), row.RewardChanceWeight, row.WheelSegment))
                .ToList());
        }
    }
}
