/*
 * Defines a live-ops event type bound to LevelCompleteScoring and MilestoneRewarding, registered
 * under LiveOpsConstants.ProgressEvent, with a tuned title and description that each name a
 * fallback key.
 */
using Game.Rewards;
using Game.SocialEvents.Rewarding;
using Game.SocialEvents.Scoring;
namespace Game.SocialEvents.ConcreteEvents
{
    [GenerationTypeIncluded(GenerationTypeAttribute.TuningType.ALL)]
    [BackEndEvent(LiveOpsConstants.ProgressEvent)]
    public class ProgressEvent : SocialEvent<LevelCompleteScoring, MilestoneRewarding>
    {
        /// <summary>
        /// Static, so one value is shared by every ProgressEvent instance rather than coming from
        /// tuning.
        /// </summary>
        public static string EntryId = "ProgressEventEntry";

        [EventTuning("_title", SEMTemplateAttribute.EventTemplateType.Text, fallbackName: "title")]
        public MultilingualString Title { get; private set; }

        [EventTuning("_description", SEMTemplateAttribute.EventTemplateType.Text, fallbackName: "description")]
        public MultilingualString Description { get; private set; }

        public override int RequiredLevel { get; }

        protected override void OnInit()
        {
        }

        protected override void CopyProgressFrom(SocialEvent<LevelCompleteScoring, MilestoneRewarding> other)
        {
        }
    }
}
