using System.Collections.Generic;
using Game.Components;
using Game.Rewards;
using Ixtarex.Engine;

namespace Game.DailyLogin
{
    /// <summary>
    /// Claims named rewards: tells which of the player's components keeps each of them (the
    /// economy the currencies, the reward collection the resources).
    /// </summary>
    [Component("RewardSource", false)]
    public class RewardSource : Component
    {
        public RewardData GetReward(List<QuantifiedReward> rewards, IncreaseRecognition recognition)
        {
            var claimed = new RewardData();
            foreach (var reward in rewards)
            {
                var keeper = reward.Type == RewardTypes.Currency ? typeof(Economy) : typeof(RewardCollectionComponent);
                if (!claimed.ComponentRewards.TryGetValue(keeper, out var kept))
                    claimed.ComponentRewards[keeper] = kept = new List<QuantifiedReward>();
                kept.Add(reward);
            }
            return claimed;
        }
    }
}
