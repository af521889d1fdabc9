/*
 * Defines a live-ops event type bound to DegradingLevelCompleteScoring and AdvantageRewarding,
 * registered under LiveOpsConstants.DegradingWinStreakEvent, with title, description and flavor
 * text read from tuning. It offers showable event content, but unlike the other showable events
 * here, its theme and background paths carry no tuning attribute.
 */
using Game.Rewards;
using Game.SocialEvents.Rewarding;
using Game.SocialEvents.Scoring;
using Game.SocialEvents.TemplateReaders;

namespace Game.SocialEvents.ConcreteEvents
{
    [GenerationTypeIncluded(GenerationTypeAttribute.TuningType.ALL)]
    [BackEndEvent(LiveOpsConstants.DegradingWinStreakEvent)]
    public class DegradingWinStreakEvent : SocialEvent<DegradingLevelCompleteScoring, AdvantageRewarding>, IShowableEventContent
    {
        /// <summary>
        /// Each text tuning here also gives a fallbackName, which is the same key without its
        /// leading underscore.
        /// </summary>
        [EventTuning("_title", SEMTemplateAttribute.EventTemplateType.Text, fallbackName: "title")]
        public MultilingualString Title { get; private set; }

        [EventTuning("_description", SEMTemplateAttribute.EventTemplateType.Text, fallbackName: "description")]
        public MultilingualString Description { get; private set; }

        [EventTuning("_flavor", SEMTemplateAttribute.EventTemplateType.Text, fallbackName: "flavor")]
        public MultilingualString FlavorText { get; private set; }

        public override int RequiredLevel { get; }

        protected override void OnInit()
        {
        }

        protected override void CopyProgressFrom(SocialEvent<DegradingLevelCompleteScoring, AdvantageRewarding> other)
        {
        }

        public bool IsBattlePass { get; }
        public string EventTitle { get; }
        public string ShowableCharacter { get; }
        public string CollectibleTag { get; }
        public int CollectedAmountInLevel { get; }
        public bool IsEligibleForMultiplier { get; }
        public bool HasScoreMultiplier { get; }
        
        public string Theme { get; }


        public IrisAssetPath EventStatusBg { get; }


        public IrisAssetPath MainScreenBg { get; }

        public string UIEventId { get; }
    }
}
