using System.Linq;
using Ixtarex.Aspects;
using Game.Components;
using Ixtarex.Engine;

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
    }
}
