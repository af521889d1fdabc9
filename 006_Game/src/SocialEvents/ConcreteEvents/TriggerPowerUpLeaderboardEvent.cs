/*
 * Defines a live-ops event type bound to TriggerPowerUpScoring and LeaderboardRewarding,
 * registered under LiveOpsConstants.TriggerPowerUpLeaderboardEvent. Its tuning supplies a title,
 * an icon, a thematization character name, a theme and two background asset paths, each on a
 * private-set property. Unlike the progress and win-streak events, its title names no fallback
 * key.
 */
using Game.SocialEvents.Rewarding;
using Game.SocialEvents.Scoring;
using Game.SocialEvents.TemplateReaders;

namespace Game.SocialEvents.ConcreteEvents
{
    [GenerationTypeIncluded(GenerationTypeAttribute.TuningType.ALL)]
    [BackEndEvent(LiveOpsConstants.TriggerPowerUpLeaderboardEvent)]
    public class TriggerPowerUpLeaderboardEvent : SocialEvent<TriggerPowerUpScoring, LeaderboardRewarding>, IShowableEventContent, IHasIrisAsset
    {
        /// <summary>
        /// Tagged as Text rather than PlainText, like the other event titles, which all use
        /// MultilingualString.
        /// </summary>
        [EventTuning("_title", SEMTemplateAttribute.EventTemplateType.Text)]
        public MultilingualString Title { get; private set; }
        
        /// <summary>
        /// The icon and both backgrounds are SingleList entries typed as IrisAssetPath, the same
        /// pattern CollectionSagaMapEvent uses.
        /// </summary>
        [EventTuning("_icon", SEMTemplateAttribute.EventTemplateType.SingleList, typeof(IrisAssetPath))]
        public IrisAssetPath IconName { get; private set; }
        
        /// <summary>
        /// A plain-text tuning value, separate from ShowableCharacter, which has no tuning
        /// attribute.
        /// </summary>
        [EventTuning("_thematization_character", SEMTemplateAttribute.EventTemplateType.PlainText)]
        public string ThematizationCharacter { get; private set; }
        
        [EventTuning("_theme", SEMTemplateAttribute.EventTemplateType.PlainText)]
        public string Theme { get; private set; }
        
        [EventTuning("_main_screen_bg", SEMTemplateAttribute.EventTemplateType.SingleList, typeof(IrisAssetPath))]
        public IrisAssetPath MainScreenBg { get; private set; }
        
        [EventTuning("_event_status_bg", SEMTemplateAttribute.EventTemplateType.SingleList, typeof(IrisAssetPath))]
        public IrisAssetPath EventStatusBg { get; private set; }

        public override int RequiredLevel { get;}
        
        public string LeaderboardBgPath { get; }

        protected override void CopyProgressFrom(SocialEvent<TriggerPowerUpScoring, LeaderboardRewarding> other)
        {
            
        }

        public string EventTitle { get; }
        public string UIEventId { get; }
        public bool IsBattlePass { get; }
        public string ShowableCharacter { get; }
        public string CollectibleTag { get; }
        public int CollectedAmountInLevel { get; }
        public bool IsEligibleForMultiplier { get; }
        public bool HasScoreMultiplier { get; }
    }
}
