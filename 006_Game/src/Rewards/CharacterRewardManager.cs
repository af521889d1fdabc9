using System;
using Game.Components;
using Game.DataTables;
using Game.Inventories;
using Game.Online;
using Game.SaveData;
using Game.Scripts.Events;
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
        /// A character given as a reward (the table's row of its id) is unlocked once: it goes to
        /// the inventory and the event hub tells the listeners. A character the player holds
        /// already pays its compensation gold instead, and the compensation is tracked.
        /// </summary>
        public bool TryGiveReward(IReward reward, int amount)
        {
            if (!(reward is CharacterReward characterReward) || !(Find.First<CharacterDataTable>()?[characterReward.CharacterId] is CharacterData character))
                return false;

            if (new CharacterGoldCompensating { CharacterData = character }.TryCompensate(out int goldAmount))
            {
                TrackGoldCompensation(character.Id, goldAmount);
                return true;
            }

            Inventory.TryGiveReward(character, 1);
            Find.First<EventManager>().OnCharacterUnlocked?.Invoke(character);
            return true;
        }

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
