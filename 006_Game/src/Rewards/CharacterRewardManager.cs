using System;
using Game.Components;
using Game.Inventories;
using Game.Online;
using Game.SaveData;
using Game.Tracking;
using Ixtarex.Aspects;

namespace Game.Rewards
{
    public class CharacterRewardManager : PermanentComponent<InventorySaveData>, IRewardManager, IFastAccess
    {
        private RewardFacade RewardFacade => Find.First<RewardFacade>();
        /// <summary>
        /// The level inventory is exposed here only through IRewardManager.
        /// </summary>
        private IRewardManager Inventory => Find.First<Inventory>();

        /// <summary>
        /// Sends a tracking event. Its path is the gold-compensation segment followed by the
        /// character id, and the gold amount is its only parameter.
        /// </summary>
        private void TrackGoldCompensation(string compensatedCharacterId, int goldAmount)
        {
            var uri = new TrackingSystemAdapter.UriBuilder()
                .Segment(TrackingSystemAdapter.kCharacterGoldCompensation)
                .Segment(compensatedCharacterId)
                .ToString();

            var parameters = new TrackingSystemAdapter.ParametersBuilder()
                .Add(TrackingSystemAdapter.kAmount, goldAmount).ToDictionary();

            TrackingManager.Track(uri, parameters);
        }
    }
}
