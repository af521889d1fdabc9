/*
 * Declares the win-streak event, registered for the back end under
 * LiveOpsConstants.WinStreakEvent. It pairs resetting level-complete scoring with advantage
 * rewarding and exposes three tuned multilingual texts for title, description and flavor.
 */
using Game.SocialEvents.Rewarding;
using Game.SocialEvents.Scoring;
using System.Runtime.CompilerServices;

namespace Game.SocialEvents.ConcreteEvents
{
    [BackEndEvent(LiveOpsConstants.WinStreakEvent)]
    public class WinStreakEvent : SocialEvent<ResetingLevelCompleteScoring, AdvantageRewarding>
    {
        /// <summary>
        /// Each text tuning here passes a second name (title, description, flavor) as the last
        /// argument, where the ten-level challenge's title passes null.
        /// </summary>
        [EventTuning("_title", SEMTemplateAttribute.EventTemplateType.Text, null, "title")]
        public MultilingualString Title { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [EventTuning("_description", SEMTemplateAttribute.EventTemplateType.Text, null, "description")]
        public MultilingualString Description { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [EventTuning("_flavor", SEMTemplateAttribute.EventTemplateType.Text, null, "flavor")]
        public MultilingualString FlavorText { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public override int RequiredLevel { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void CopyProgressFrom(SocialEvent<ResetingLevelCompleteScoring, AdvantageRewarding> other)
        {
        }
    }
}
