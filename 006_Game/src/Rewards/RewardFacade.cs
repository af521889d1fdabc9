using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Game.Components;
using Ixtarex.Engine;
using Ixtarex.Logs;

namespace Game.Rewards
{
    [FastAccessContainer]
    public class RewardFacade : Component, IRewardManager
    {
        private IRewardManager[] rewardManagers;

        /// <summary>
        /// Collected once at start, so managers created later are not included.
        /// </summary>
        public override void OnStart() =>
            rewardManagers = Find.AllWithInterface<IRewardManager>().ToArray();

        /// <summary>
        /// Logs each reward of the pools that names nothing or gives nothing.
        /// </summary>
        public void ValidateRewards(IEnumerable<List<Game.DataTables.RewardPoolData>> pools)
        {
            foreach (List<Game.DataTables.RewardPoolData> pool in pools)
            {
                foreach (Game.DataTables.RewardPoolData reward in pool)
                {
                    if (string.IsNullOrEmpty(reward.Id) || reward.Amount <= 0)
                        Log.Error(nameof(RewardFacade), $"A reward pool gives {reward.Amount} of '{reward.Id}'");
                }
            }
        }

        /// <summary>
        /// Hands each reward to the first manager that keeps its kind; a reward that no manager
        /// keeps is logged and not given.
        /// </summary>
        public void ProcessRewards(IEnumerable<QuantifiedReward> rewards)
        {
            foreach (var reward in rewards)
            {
                if (!TryGiveReward(reward.Reward, reward.Amount))
                    Log.Warning("Rewards", $"No reward manager keeps the reward {reward.Reward?.Id}");
            }
        }

        /// <summary>
        /// Hands the reward to the first other manager that keeps its kind; false when none keeps it.
        /// </summary>
        public bool TryGiveReward(IReward reward, int amount) =>
            (rewardManagers ?? new IRewardManager[0]).Any(manager => manager != this && manager.TryGiveReward(reward, amount));
    }
}
