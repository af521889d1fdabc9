/*
 * One slot of a lottery wheel: its reward, its chance weight and the wheel segment it shows on.
 */
using Game.Rewards;

namespace Game.Lottery.Data
{
    public class LotterySegment
    {
        public QuantifiedReward Reward { get; }
        /// <summary>
        /// A weight, not a probability: the giver's draw is scaled by the sum of the setup's
        /// chances.
        /// </summary>
        public float Chance { get; }

        public int WheelSegment { get; }

        public LotterySegment(QuantifiedReward reward, float chance, int wheelSegment)
        {
            Reward = reward;
            Chance = chance;
            WheelSegment = wheelSegment;
        }
    }
}
