using System;
using System.Collections.Generic;

namespace Game.Rewards
{
    /// <summary>
    /// The rewards claimed at once, gathered under the type of the component that keeps them.
    /// </summary>
    public class RewardData
    {
        public Dictionary<Type, List<QuantifiedReward>> ComponentRewards { get; } = new Dictionary<Type, List<QuantifiedReward>>();
    }
}
