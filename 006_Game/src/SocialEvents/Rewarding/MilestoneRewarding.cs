/*
 * Milestone reward track for a social event. Milestones read from the template each pair a token
 * threshold with a list of rewards, and the event's score decides which of them have been reached.
 * Claiming walks the reached but unclaimed milestones in order, grants their rewards and raises
 * the claims count. That count and the check state are written as JSON into the SEMComponent's
 * saved player data, under a key built from the event Id, and LoadData reads them back.
 * ReadMilestones also sets the scoring's MaxScore from the thresholds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Components;
using Game.Rewards;
using Game.SocialEvents.TemplateReaders;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.SocialEvents.Rewarding
{
    public class MilestoneRewarding : EventRewarding
    {
        /// <summary>
        /// Names for the two persisted fields in the JSON; k_SavedEventData is a prefix joined with
        /// the event Id to form the saved-data key.
        /// </summary>
        private const string k_ClaimsCount = "ClaimsCount";
        private const string k_EventCheckState = "EventCheckState";
        private const string k_SavedEventData = "SavedEventData_";

        /// <summary>
        /// The event whose progress this is, which names its saved data.
        /// </summary>
        private string Source => SocialEvent.Id;
        
        public class MilestoneData: ISEMTemplateReadable
        {
            [SEMTemplate("_condition", SEMTemplateAttribute.EventTemplateType.Integer, null, "sub.condition")]
            public int RequiredTokens { private set; get; }
            [SEMTemplate("_reward", SEMTemplateAttribute.EventTemplateType.MultiList, typeof(QuantifiedReward), "sub.award")]
            public List<QuantifiedReward> Reward { private set; get; }
        }

        [JsonProperty(k_ClaimsCount)]
        private int claimsCount;
        [JsonProperty(k_EventCheckState), JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        private SideProgress.EventState eventCheckState;
        
        [Milestones("", SEMTemplateAttribute.EventTemplateType.AppendList, typeof(MilestoneData))]
        public IReadOnlyList<MilestoneData> Milestone { private set; get; }
        public int ClaimsCount { protected set => claimsCount = value; get => claimsCount; }
        /// <summary>
        /// One more than the claims made, so 0 claims gives 1 and 3 claims give 4.
        /// </summary>
        public int ClaimedTokenCount => ClaimsCount + 1;

        public SideProgress.EventState EventCheckState { set => eventCheckState = value; get => eventCheckState; }

        /// <summary>
        /// Milestones after the first ClaimsCount that the event's score reaches. With 5 milestones,
        /// 2 claims and a score reaching the fourth this yields tiers 3 and 4, and nothing once
        /// every reached tier is claimed.
        /// </summary>
        public IEnumerable<List<QuantifiedReward>> AllUnclaimedRewards => Milestone.Skip(ClaimsCount).TakeWhile(milestone => milestone.RequiredTokens <= SocialEvent.GetScoring().Score).Select(milestone => milestone.Reward);

        /// <summary>
        /// Right after the base read, writes the current state so the saved data holds an entry for
        /// this event even before any claim.
        /// </summary>
        internal override void ReadTemplate(JToken template)
        {
            base.ReadTemplate(template);
            SerializePlayerSaveStorage();
        }

        /// <summary>
        /// The event's score counts up to its highest milestone.
        /// </summary>
        internal override void ReadMilestones(JObject milestones)
        {
            base.ReadMilestones(milestones);
            // DefaultIfEmpty makes an empty milestone list give 0 instead of throwing; thresholds
            // of 10, 25 and 50 give a MaxScore of 50.
            SocialEvent.GetScoring().MaxScore = Milestone.Select(milestone => milestone.RequiredTokens).DefaultIfEmpty().Max();
        }

        /// <summary>
        /// Skip receives ClaimsCount when AllUnclaimedRewards is read here, so raising the count
        /// inside the loop does not shift the window, while TakeWhile reads the score again for
        /// each milestone. Tiers are counted and granted one at a time, and the single save after
        /// the loop runs even when nothing was claimed.
        /// </summary>
        public void ClaimAllUnclaimedRewards()
        {
            var unclaimedRewards = AllUnclaimedRewards;
            foreach (var rewards in unclaimedRewards)
            {
                ++ClaimsCount;
                ReceiveQuantifiedRewards(rewards);
            }
            SerializePlayerSaveStorage();
        }

        /// <summary>
        /// Per tier: save the event state to login, send one analytics event per reward, grant each
        /// reward with its amount, then notify the component of the claim.
        /// </summary>
        private void ReceiveQuantifiedRewards(IEnumerable<QuantifiedReward> quantifiedRewards)
        {
            Find.First<SEMComponent>().SaveCurrentEventStateToLogin();
            TrackRewards(quantifiedRewards);
            foreach (var quantifiedReward in quantifiedRewards)
            {
                quantifiedReward.Reward.Receive(quantifiedReward.Amount);
            }
            Find.First<SEMComponent>().OnEventRewardClaim();
        }

        private void TrackRewards(IEnumerable<QuantifiedReward> quantifiedRewards)
        {
            foreach (var quantifiedReward in quantifiedRewards)
            {
                Find.First<SEMComponent>().SocialEventsAnalytics.EventRewardReceived(quantifiedReward.Reward.Id, quantifiedReward.Amount, "reward EOE");
            }
        }

        /// <summary>
        /// Copies the claim count and check state after the base copy; the cast throws if other is
        /// not a MilestoneRewarding.
        /// </summary>
        protected override void CopyProgressFrom(EventRewarding other)
        {
            base.CopyProgressFrom(other);
            var rewarding = (MilestoneRewarding)other;
            ClaimsCount = rewarding.ClaimsCount;
            EventCheckState = rewarding.EventCheckState;
        }

        /// <summary>
        /// The event's score has reached the last milestone. When there is no last milestone, the
        /// lifted comparison is false, so a track without milestones never counts as completed.
        /// </summary>
        public override bool IsCompleted => SocialEvent.GetScoring().Score >= Milestone.LastOrDefault()?.RequiredTokens;

        /// <summary>
        /// Overwrites fields from the saved JSON only when an entry exists for this event Id;
        /// otherwise the current values stay as they are.
        /// </summary>
        internal override void LoadData()
        {
            if (Find.First<SEMComponent>().SavedPlayerData.TryGetValue(k_SavedEventData + Source, out string json))
                JsonConvert.PopulateObject(json, this);
        }

        /// <summary>
        /// Replaces any earlier entry for this event with the serialized state of this object.
        /// </summary>
        private void SerializePlayerSaveStorage()
        {
            Find.First<SEMComponent>().SavedPlayerData[k_SavedEventData + Source] = JsonConvert.SerializeObject(this);
        }
    }
}
