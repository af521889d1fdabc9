/*
 * Builds a fixed-size track of tiers, fills each tier with a free and a premium reward, and
 * unlocks the tiers from save data. The save data is re-read through the getter on every access.
 * Unlock state comes from the saved purchase flag and claim level, so purchase and season reset
 * write those values first and then run UnlockTiersUntil again. The constructor publishes itself
 * through the static instance and applies the saved claim level right away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Game.Components;
using Game.DataTables;
using Ixtarex.Engine;
using Ixtarex.Util;
using static Ixtarex.Util.Extensions;
using Game.Rewards;
using Game.SaveData;
using Game.SocialEvents.Rewarding;
using Game.Tracking;

namespace Game.SideProgress.BattlePass
{
    public class BattlePassManager : IBattlePassManager
    {
        private IEnumerable<Tier> m_Tiers;
        /// <summary>
        /// The getter is called on every SaveData access, so the manager never holds on to a save
        /// object.
        /// </summary>
        protected readonly Func<SideProgressEventSaveData.BattlePassData> saveDataGetter;

        /// <summary>
        /// These setters write the save data only. Tier states stay as they are until
        /// UnlockTiersUntil runs.
        /// </summary>
        public bool IsPurchased
        {
            set { SaveData.IsBattlePassPurchased = value; }
        }

        public int RewardClaimLevel
        {
            set { SaveData.RewardClaimLevel = value; }
        }

        public IEnumerable<Tier> Tiers
        {
            get { return m_Tiers; }
            private set { m_Tiers = value; }
        }

        public IEnumerable<Reward> UnclaimedRewards
        {
            get
            {
                // The query is lazy and re-evaluated on each enumeration. It lists tiers in order,
                // with the premium RewardOne before the free RewardTwo.
                return from t in Tiers
                       where t.IsUnlocked
                       from reward in new Reward[] { t.RewardOne, t.RewardTwo }
                       where reward.State == RewardState.UNLOCKED
                       select reward;
            }
        }

        protected SideProgressEventSaveData.BattlePassData SaveData
        {
            get { return saveDataGetter(); }
        }

        protected TLELevelDataTable tleLevelDataTable => Find.First<TLELevelDataTable>();

        public BattlePassManager(Func<SideProgressEventSaveData.BattlePassData> saveDataGetter, PlayerSaveStorage playerSaveStorage, int size = 30)
        {
            this.saveDataGetter = saveDataGetter;
            instance = this;
            // Orders start at 1, so a size of 30 gives tiers 1 to 30. ToList keeps the same Tier
            // objects; a deferred Select would create new tiers on every enumeration and lose
            // their rewards.
            Tiers = Enumerable.Range(1, size).Select(i => new Tier(i)).ToList();
            // This reads SaveData, so the getter must already return data at construction.
            UnlockTiersUntil(SaveData.RewardClaimLevel);

            playerSaveStorage.PlayerSaveRequested.Subscribe();
        }

        public void FillBattlePass(List<QuantifiedReward> rewardData)
        {
            for (int i = 0; i < rewardData.Count; i++)
            {
                // The list is read as free/premium pairs, so its count must be even. The index
                // rounds down to the even slot: i 0 and 1 both give 0, and i 2 and 3 give 2, so
                // each pair is written twice.
                int index = i % 2 == 0 ? i : i - 1;
                var free = rewardData[index];
                var exta = rewardData[index + 1];
                // FillTier halves the index, so index 4 fills the tier at position 2, which has
                // Order 3.
                FillTier(free, exta, index);
            }
        }

        public void FillBattlePass(IEnumerable<IBattlePassRewardData> rewardData)
        {
            int index = 0;
            // Items are taken in pairs, first the free reward and then the premium one, and index
            // steps by 2 to match FillTier's halving.
            foreach (var rewards in rewardData.Chunk(2))
            {
                var freeReward = rewards[0].ToQuantifiedReward();
                var extraReward = rewards[1].ToQuantifiedReward();

                // The photo flag comes from the free reward of the pair.
                FillTier(freeReward, extraReward, index, rewards[0].IsPhotoData);

                index += 2;
            }
        }

        private void FillTier(QuantifiedReward free, QuantifiedReward extra, int index, bool isPhotoReward = false)
        {
            Tier tier = Tiers.ElementAt(index / 2);

            // RewardOne takes the premium (extra) reward and RewardTwo the free one, which is the
            // reverse of the parameter order.
            tier.RewardOne.QuantifiedReward = extra;
            tier.RewardOne.Id = extra.Reward.Id;

            tier.RewardTwo.QuantifiedReward = free;
            tier.RewardTwo.Id = free.Reward.Id;

            tier.IsPhotoReward = isPhotoReward;
        }

        public void UnlockTiersUntil(int tierLevel)
        {
            List<Tier> tiersList = Tiers.ToList();
            // tierLevel only chooses which tiers get recomputed: tiers with Order up to tierLevel,
            // re-run from the start for each match. Each tier's lock still comes from the saved
            // claim level inside Tier.Unlock, and tiers above tierLevel keep their previous state.
            // A tierLevel of 0 changes nothing.
            Tiers.Where(tier => tier.Order - 1 < tierLevel).ForEach(tier =>
            {
                int index = tiersList.IndexOf(tier);
                for (int i = 0; i <= index; i++)
                {
                    var t = tiersList[i];
                    UnlockTier(t);
                }
            });
        }

        /// <summary>
        /// The start of the pass's season.
        /// </summary>
        public DateTimeOffset StartTime { get; set; }

        /// <summary>
        /// A pass saved for another season starts over: nothing claimed or bought.
        /// </summary>
        public void ResetIfNeeded()
        {
            // An equal start time means the same season, so the save is kept.
            if (SaveData.SeasonStart == StartTime)
                return;
            SaveData.SeasonStart = StartTime;
            SaveData.IsBattlePassPurchased = false;
            SaveData.RewardClaimLevel = 0;
            // With the claim level now 0, every tier ends up locked and its rewards UNLOCKED, so
            // UnclaimedRewards yields nothing.
            UnlockTiersUntil(Tiers.Count());
        }

        /// <summary>
        /// Marks the pass bought, once the store's purchase is done, and unlocks its tiers again.
        /// </summary>
        public void PurchaseBattlePass()
        {
            IsPurchased = true;
            // Re-running with the purchase flag set moves the premium reward of each tier at or
            // below the claim level from UNLOCKED to CLAIMED.
            UnlockTiersUntil(SaveData.RewardClaimLevel);
        }

        private void UnlockTier(Tier tier)
        {
            // Reads both save values on each call, so the latest purchase and claim level apply.
            tier.Unlock(SaveData.IsBattlePassPurchased, SaveData.RewardClaimLevel);
        }

        /// <summary>
        /// The pass made last; the UI reads it.
        /// </summary>
        public static BattlePassManager instance { get; private set; }

        /// <summary>
        /// The level and score reached in the current series.
        /// </summary>
        public int currentSeriesLevel { get; set; }
        public float currentSeriesScore { get; set; }
    }
}
