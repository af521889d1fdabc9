/*
 * Tracks progress in a streak event whose milestones are token thresholds, each paired with a list
 * of rewards. Reading the template sorts the milestones and caps the scoring's maximum at the
 * highest threshold. While listeners are attached, each score change from the scoring is copied
 * into Reference, which serves as Progress. The event counts as completed once progress reaches
 * the top threshold.
 */
using System;
using System.Collections.Generic;
using Game.Rewards;
using Game.SocialEvents.TemplateReaders;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.SocialEvents.Rewarding
{
    public class AdvantageRewarding : EventRewarding
    {
        public class MilestoneData : ISEMTemplateReadable
        {
            [SEMTemplate("_condition", SEMTemplateAttribute.EventTemplateType.Integer, null, "sub.condition")]
            public int RequiredTokens { get; private set; }

            [SEMTemplate("_reward", SEMTemplateAttribute.EventTemplateType.MultiList, typeof(QuantifiedReward), "sub.award")]
            public List<QuantifiedReward> Reward { get; private set; }
        }

        [Milestones("", SEMTemplateAttribute.EventTemplateType.AppendList, typeof(MilestoneData))]
        public List<MilestoneData> Milestone { get; private set; }

        [JsonProperty]
        public int Reference { get; private set; }

        private IDisposable scoreChange;

        public bool HasProgress => Progress != 0;

        public int Progress => Reference;

        internal sealed override void ReadTemplate(JToken template)
        {
            base.ReadTemplate(template);
            // Sorting ascending puts the highest threshold last, which MaxScore and IsCompleted
            // rely on: thresholds 10, 5, 20 become 5, 10, 20, giving a cap of 20.
            Milestone.Sort((x, y) => x.RequiredTokens.CompareTo(y.RequiredTokens));
            // The streak counts up to the highest threshold.
            SocialEvent.GetScoring().MaxScore = Milestone[Milestone.Count - 1].RequiredTokens;
        }

        /// <summary>
        /// With a top threshold of 20, a progress of 20 or more counts as completed.
        /// </summary>
        public override bool IsCompleted => Progress >= Milestone[Milestone.Count - 1].RequiredTokens;

        /// <summary>
        /// While the event runs, Reference follows its streak: the scoring's score.
        /// </summary>
        protected override void AddGameListeners()
        {
            scoreChange = SocialEvent.GetScoring().ScoreChanged.Subscribe(score => Reference = score);
        }

        protected override void RemoveGameListeners()
        {
            // The null-conditional lets removal run even if AddGameListeners never subscribed.
            scoreChange?.Dispose();
        }

        protected override void CopyProgressFrom(EventRewarding other)
        {
            if (other is AdvantageRewarding advantageEvent)
            {
                // The same concrete type copies progress directly. A different subclass carries
                // its Reference over only when this event's top threshold equals the other event's
                // exchange token cost.
                if (GetType() == other.GetType())
                {
                    Reference = advantageEvent.Progress;
                }
                else
                {
                    if (Milestone[Milestone.Count - 1].RequiredTokens == other.EventParameters.Exchange.TokensCost)
                    {
                        Reference = advantageEvent.Reference;
                    }
                }
            }
        }
    }
}
