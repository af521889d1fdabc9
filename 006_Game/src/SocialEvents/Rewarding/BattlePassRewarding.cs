/*
 * Turns a social event's score into battle-pass tier progress and exposes that progress through
 * the battle-pass provider and save-data interfaces. Tier thresholds and rewards come from the
 * event template as a list of milestones, while ClaimsCount, the purchase flag and the check state
 * are saved as JSON. Score changes arrive through a subscription made when the event starts and
 * disposed when it stops, and the tiers the score reaches move ClaimsCount forward.
 * ClaimAllUnclaimedRewards does the same counting but also receives and tracks each counted tier's
 * free reward. Progress within the current tier is worked out each time from the milestone
 * thresholds and the live score.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Game.Rewards;
using Game.SaveData;
using Game.SocialEvents.TemplateReaders;
using Game.SideProgress;
using Game.SideProgress.BattlePass;
using Game.Tracking;
using Game.Leaderboard;
using Ixtarex.Logs;

namespace Game.SocialEvents.Rewarding
{
    [JsonObject(MemberSerialization.OptIn)]
    public partial class BattlePassRewarding : EventRewarding, IBattlePassDataProvider, IBattlePassSaveData, IHasIrisAsset
    {
        /// <summary>
        /// One tier read from the template: the token total needed to reach it, a premium reward
        /// and a free reward. RewardOne is the premium reward and RewardTwo the free one, and the
        /// rest of this class relies on that order.
        /// </summary>
        public class MilestoneData : ISEMTemplateReadable
        {

            [SEMTemplate("_condition", SEMTemplateAttribute.EventTemplateType.Integer)]
            public int RequiredTokens { get; private set; }

            [SEMTemplate("_premium_reward", SEMTemplateAttribute.EventTemplateType.SingleList, typeof(QuantifiedReward))]
            public QuantifiedReward RewardOne { get; private set; }

            [SEMTemplate("_free_reward", SEMTemplateAttribute.EventTemplateType.SingleList, typeof(QuantifiedReward))]
            public QuantifiedReward RewardTwo { get; private set; }

            /// <summary>
            /// The tier's rewards: the premium one, then the free one, each when set.
            /// </summary>
            public IEnumerable<QuantifiedReward> Reward => new[] { RewardOne, RewardTwo }.Where(reward => reward != null);
        }
        
        /// <summary>
        /// JSON keys of the saved fields; renaming one leaves values saved under the old key
        /// unread.
        /// </summary>
        private const string k_EventCheckState = "EventCheckState";
        private const string k_IsPurchased = "IsBattlePassPurchased";
        private const string k_ClaimsCount = "ClaimsCount";
        /// <summary>
        /// Score subscription made in AddGameListeners; it stays null until that runs.
        /// </summary>
        IDisposable scoreChange;
        
        /// <summary>
        /// Written only through the provider interface and saved as the enum's name rather than its
        /// number.
        /// </summary>
        [JsonProperty(k_EventCheckState)]
        [JsonConverter(typeof(StringEnumConverter))]
        private EventState EventCheckState { get; set; }
        
        [JsonProperty(k_IsPurchased)]
        public bool IsPurchased { get; private set; }

        [JsonProperty(k_ClaimsCount)]
        public int ClaimsCount { get; private set; }

        [EventTuning("_short_name", SEMTemplateAttribute.EventTemplateType.PlainText)]
        public string ShortName { private get; set; }

        [EventTuning("_free_featured_tier", SEMTemplateAttribute.EventTemplateType.Integer, typeof(int))]
        public int FreeFeaturedTier { get; private set; }
        
        [EventTuning("_free_featured_reward", SEMTemplateAttribute.EventTemplateType.SingleList, typeof(QuantifiedReward), "_free_character_id")]
        public QuantifiedReward FreeFeaturedReward { get; private set; }
        
        [EventTuning("_premium_featured_tier", SEMTemplateAttribute.EventTemplateType.Integer, typeof(int))]
        public int PremiumFeaturedTier { get; private set; }
        
        [EventTuning("_premium_featured_reward", SEMTemplateAttribute.EventTemplateType.SingleList, typeof(QuantifiedReward), "_extra_character_id")]
        public QuantifiedReward PremiumFeaturedReward { get; private set; }

        [EventTuning("_icon", SEMTemplateAttribute.EventTemplateType.SingleList, typeof(IrisAssetPath))]
        public IrisAssetPath IconName { get; private set; }

        /// <summary>
        /// Milestones in template order. The code treats each RequiredTokens as a running total, so
        /// the tier maths below subtracts the previous entry to get a tier's own width.
        /// </summary>
        [Milestones("", SEMTemplateAttribute.EventTemplateType.AppendList, typeof(MilestoneData))]
        public List<MilestoneData> Milestone { get; private set; }

        [EventTuning("_theme", SEMTemplateAttribute.EventTemplateType.PlainText)]
        public string Theme { get; private set; }
        
        [EventTuning("_event_status_bg", SEMTemplateAttribute.EventTemplateType.SingleList, typeof(IrisAssetPath))]
        public IrisAssetPath EventStatusBg { get; private set; }
        
        [EventTuning("_passive_life_reward", SEMTemplateAttribute.EventTemplateType.Integer, typeof(int))]
        public int PassiveLifeReward { get; private set; }

        protected override void CopyProgressFrom(EventRewarding other)
        {
        }

        /// <summary>
        /// Starting at ClaimsCount, receives and tracks the free reward of each following tier the
        /// score reaches, and moves ClaimsCount past them. Example: with thresholds 10, 20, 30, 40,
        /// ClaimsCount 1 and score 35, the tiers at 20 and 30 are taken, so ClaimsCount becomes 3
        /// and lastUnlockedTier becomes 4.
        /// </summary>
        public void ClaimAllUnclaimedRewards(string Id, int score)
        {
            int lastClaimedTier = (this as IBattlePassDataProvider).UnlockLevel;
            List<QuantifiedReward> milestoneRewards = new List<QuantifiedReward>();
            foreach (QuantifiedReward reward in GetUnclaimedRewards(score))
            {
                milestoneRewards.Add(reward);
                lastClaimedTier++;
            }
                
            ClaimsCount = lastClaimedTier;
            // Same formula as in OnScoreChanged and RewardClaimLevel; a count of 0 gives -2.
            lastUnlockedTier = (lastClaimedTier - 1) * 2;

            // Rewards are granted before they are tracked.
            ReceiveQuantifiedRewards(milestoneRewards, GameTrackingComponent.IncomeCriteria.MiniEvent);
            TrackRewards(milestoneRewards, GameTrackingComponent.IncomeCriteria.MiniEvent);
        }
        
        /// <summary>
        /// Receives each reward with null as the first argument; a null list does nothing.
        /// </summary>
        private void ReceiveQuantifiedRewards(IEnumerable<QuantifiedReward> quantifiedRewards, GameTrackingComponent.IncomeCriteria incomeCriteria)
        {
            if (quantifiedRewards == null)
                return;

            foreach (QuantifiedReward quantifiedReward in quantifiedRewards)
            {
                quantifiedReward.Receive(null, incomeCriteria);
            }
        }

        /// <summary>
        /// Reports each reward to the tracking component by reward id and amount, with the criteria
        /// passed as its name. When the locator returns null, nothing is reported.
        /// </summary>
        private void TrackRewards(IEnumerable<QuantifiedReward> quantifiedRewards, GameTrackingComponent.IncomeCriteria incomeCriteria)
        {
            if (quantifiedRewards == null)
            {
                return;
            }
                
            foreach (QuantifiedReward quantifiedReward in quantifiedRewards)
            {
                ServiceLocator.Get<GameTrackingComponent>()?.EventRewardReceived(quantifiedReward.Reward.Id, quantifiedReward.Amount, incomeCriteria.ToString());
            }
        }
        
        protected override void AddGameListeners()
        {
            // The handler stays attached until RemoveGameListeners disposes the subscription.
            scoreChange = SocialEvent.GetScoring().ScoreChanged.Subscribe(OnScoreChanged);
        }
        
        protected override void RemoveGameListeners()
        {
            scoreChange?.Dispose();
        }
        
        /// <summary>
        /// Runs only while the event is started and the score exceeds the current claim count. It
        /// moves ClaimsCount past every reached tier, as ClaimAllUnclaimedRewards does, but
        /// receives and tracks no reward. Tiers counted here are skipped by later calls to
        /// GetUnclaimedRewards, since that method starts after ClaimsCount.
        /// </summary>
        private void OnScoreChanged(int score)
        {
            if (SocialEvent.State == SocialEventState.Started && (this as IBattlePassDataProvider).UnlockLevel < score)
            {
                List<QuantifiedReward> newTierClaimableRewards = GetUnclaimedRewards(score);
                if (newTierClaimableRewards != null)
                {
                    int lastClaimedTier = (this as IBattlePassDataProvider).UnlockLevel;
                    // Adds one for each reached tier, so the result is UnlockLevel plus the list's
                    // count.
                    newTierClaimableRewards.ForEach(_ => lastClaimedTier++);
                    ClaimsCount = lastClaimedTier;
                    lastUnlockedTier = (lastClaimedTier - 1) * 2;
                }
            }
        }

        /// <summary>
        /// True once every milestone has been counted, for example ClaimsCount 4 with four
        /// milestones.
        /// </summary>
        public override bool IsCompleted => (this as IBattlePassDataProvider).UnlockLevel >= Milestone.Count;

        /// <summary>
        /// The free reward of each tier after the claimed ones that the score reaches.
        /// </summary>
        private List<QuantifiedReward> GetUnclaimedRewards(int score) =>
            Milestone.Skip(ClaimsCount).TakeWhile(milestone => milestone.RequiredTokens <= score).Select(milestone => milestone.RewardTwo).ToList();
        
        string IBattlePassDataProvider.Id => SocialEvent.Id;
        
        IBattlePassSaveData IBattlePassDataProvider.SaveData => this;
        
        string IBattlePassDataProvider.ActiveEventName => LeaderboardNames.BattlePass;
        string IBattlePassDataProvider.UIEventId => SocialEvent.UIData.EventName;
        
        QuantifiedReward IBattlePassDataProvider.FreeFeaturedReward => FreeFeaturedReward;
        QuantifiedReward IBattlePassDataProvider.PremiumFeaturedReward => PremiumFeaturedReward;

        /// <summary>
        /// Null when no icon was read from the template.
        /// </summary>
        string IBattlePassDataProvider.IrisEventIconName => IconName?.AssetPath;
        /// <summary>
        /// Tokens are not stored here. They are read each time from the event's score.
        /// </summary>
        int IBattlePassDataProvider.CollectedTokens => SocialEvent.GetScoring().Score;
        
        int IBattlePassDataProvider.UnlockLevel => ClaimsCount;

        /// <summary>
        /// Tokens earned inside the current tier, capped at that tier's width. Thresholds 10, 25,
        /// 45 with ClaimsCount 1 and score 18 give min(18 - 10, 25 - 10) = 8. With ClaimsCount 0
        /// and score 12 they give min(12, 10) = 10. Once every tier is counted, the result is 0.
        /// </summary>
        int IBattlePassDataProvider.CollectedTokensForNextTier
        {
            get {
                int id = ((IBattlePassDataProvider)this).UnlockLevel;
                int collectedTokens = ((IBattlePassDataProvider)this).CollectedTokens;

                if (id >= Milestone.Count)
                    return 0;

                if (id == 0)
                    return Math.Min(collectedTokens, Milestone[id].RequiredTokens);

                return Math.Min(collectedTokens - Milestone[id - 1].RequiredTokens, Milestone[id].RequiredTokens -  Milestone[id - 1].RequiredTokens);
            }
        }

        /// <summary>
        /// Width of the current tier: thresholds 10, 25, 45 give 10 for the first tier and 15 for
        /// the second, and 0 once every tier is counted.
        /// </summary>
        int IBattlePassDataProvider.RequiredTokensForNextTier
        {
            get
            {
                int id = ((IBattlePassDataProvider)this).UnlockLevel;
                if (id >= Milestone.Count)
                    return 0;

                return Milestone[id].RequiredTokens - (id > 0 ? Milestone[id - 1].RequiredTokens : 0);
            }
        }

        int IBattlePassDataProvider.LastUnlockedItemIndex => lastUnlockedTier;
        
        DateTimeOffset IBattlePassDataProvider.EndTime => SocialEvent.EndTime;
        BattlePassType IBattlePassDataProvider.BattlePassType => BattlePassType.Classic400;
        
        public bool IsEventRunning => SocialEvent.State == SocialEventState.Started;
        
        /// <summary>
        /// Set-only here; the value is kept in the saved EventCheckState.
        /// </summary>
        EventState IBattlePassDataProvider.EventCheckState
        {
            set => EventCheckState = value;
        }

        /// <summary>
        /// Builds tiers lazily with 1-based indexes. Tier n's free reward counts as granted when
        /// ClaimsCount is at least n, and its paid reward only when the pass is also purchased.
        /// With ClaimsCount 2, tiers 1 and 2 are granted and tier 3 is not. A missing reward is
        /// reported through Log.Assert.
        /// </summary>
        IEnumerable<Tier> IBattlePassDataProvider.Tiers
        {
            get
            {
                int tierIdx = 0;
                foreach (MilestoneData rewardTierData in Milestone)
                {
                    tierIdx++;

                    bool freeRewardGranted = ClaimsCount >= tierIdx;
                    bool paidRewardGranted = freeRewardGranted && (this as IBattlePassSaveData).IsBattlePassPurchased;

                    QuantifiedReward freeReward = rewardTierData.RewardTwo;
                    QuantifiedReward paidReward = rewardTierData.RewardOne;

                    Log.Assert(freeReward != null, "Tier(" + tierIdx + ") FreeCoinsReward reward is undefined from event. Review Tuning/Event/" + SocialEvent.Tag + "/Tiers[" + tierIdx + "]/free_reward !");
                    Log.Assert(paidReward != null, "Tier(" + tierIdx + ") PremiumCoinsReward reward is undefined from event. Review Tuning/Event/" + SocialEvent.Tag + "/Tiers[" + tierIdx + "]/premium_reward !");
                
                    yield return new Tier(freeReward, paidReward, rewardTierData.RequiredTokens, freeRewardGranted, paidRewardGranted,
                        tierIdx);
                }
            }
        }

        void IBattlePassDataProvider.PurchaseBattlePass()
        {
        }

        /// <summary>
        /// Gives PassiveLifeReward lives through the life manager; a zero or negative tuning value
        /// gives none.
        /// </summary>
        private void GainPassiveLifeReward()
        {
            if (PassiveLifeReward > 0)
            {
               ServiceLocator.Get<Components.LifeManager>().GainLife(DataTables.CurrencyType.Life, PassiveLifeReward);
            }
        }

        
 
        /// <summary>
        /// Has no JsonProperty, so under opt-in serialization it is not saved. It stays 0 after
        /// loading until a claim, a score change or RewardClaimLevel sets it.
        /// </summary>
        private int lastUnlockedTier;

        /// <summary>
        /// Localization key built around the tuned short name.
        /// </summary>
        string IBattlePassDataProvider.TitleText => UserInterface.Localization.Get("TXT_EVENT_" + ShortName + "_TITLE");

        bool IBattlePassSaveData.IsBattlePassPurchased => IsPurchased;

        /// <summary>
        /// Write-only setter that keeps lastUnlockedTier in step with ClaimsCount, using the same
        /// (count - 1) * 2 formula as the claim paths.
        /// </summary>
        int IBattlePassSaveData.RewardClaimLevel
        {
            set
            {
                ClaimsCount = value;
                lastUnlockedTier = (ClaimsCount - 1) * 2;
            }
        }

        /// <summary>
        /// Set by the battle-pass data provider from its own state.
        /// </summary>
        public bool IsUnlocked { get; set; }
    }
}
