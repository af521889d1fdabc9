using System.Collections.Generic;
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
    }
}
