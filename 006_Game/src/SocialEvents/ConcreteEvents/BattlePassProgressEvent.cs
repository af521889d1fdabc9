/*
 * Battle pass event that takes its title, theme, icon and background asset paths, first-time
 * multiplier and DLC name from the event template through EventTuning attributes. Its UI-facing
 * values come from two places: the milestone list of its BattlePassRewarding sets the entry level
 * and the showcased character, and the collectible and multiplier values are passed through
 * unchanged from its level-complete Scoring.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Rewards;
using Game.SocialEvents.Rewarding;
using Game.SocialEvents.Scoring;
using Newtonsoft.Json;
using Game.SocialEvents.TemplateReaders;

namespace Game.SocialEvents.ConcreteEvents
{
    public class BattlePassProgressEvent : SocialEvent<BattlePassProgressLevelCompleteScoring, BattlePassRewarding>, IShowableEventContent, IDownloadableContent, IHasIrisAsset
    {
        [EventTuning("_title", SEMTemplateAttribute.EventTemplateType.Text)]
        public MultilingualString Title { get; private set; }
        [EventTuning("_battle_pass_theme", SEMTemplateAttribute.EventTemplateType.Text)]
        public MultilingualString BattlePassTheme { private set; get; }
        [EventTuning("_icon", SEMTemplateAttribute.EventTemplateType.SingleList, typeof(IrisAssetPath))]
        public IrisAssetPath IconName { get; private set; }
        [EventTuning("_first_time_multiplier", SEMTemplateAttribute.EventTemplateType.Integer)]
        public int FirstTimeMultiplier { private set; get; }
        [EventTuning("_theme", SEMTemplateAttribute.EventTemplateType.PlainText)]
        public string Theme { get; private set; }
        [EventTuning("_main_screen_bg", SEMTemplateAttribute.EventTemplateType.SingleList, typeof(IrisAssetPath))]
        public IrisAssetPath MainScreenBg { get; private set; }
        [EventTuning("_event_status_bg", SEMTemplateAttribute.EventTemplateType.SingleList, typeof(IrisAssetPath))]
        public IrisAssetPath EventStatusBg { get; private set; }
        [EventTuning("_mandatory_dlc", SEMTemplateAttribute.EventTemplateType.PlainText)]
        public string MandatoryDlc { get; private set; }
	    /// <summary>
	    /// The token requirement of the first milestone, so milestones of 10, 25 and 50 give 10;
	    /// with no milestones the requirement is int.MaxValue.
	    /// </summary>
	    public override int RequiredLevel 
	    { 
		    get { return Rewarding.Milestone.FirstOrDefault()?.RequiredTokens ?? int.MaxValue; }
	    }
        /// <summary>
        /// Relies on a conversion from MultilingualString to string, since Title is not a string.
        /// </summary>
        public string EventTitle => Title;
        public string UIEventId => Id;
        public bool IsBattlePass => true;
        /// <summary>
        /// Looks only at the rewards of the last milestone and returns the id of the first
        /// CharacterReward among them. The ?. stops the whole chain, so with no milestones, or no
        /// character reward in the last one, the result is null.
        /// </summary>
        public string ShowableCharacter => Rewarding.Milestone.LastOrDefault()?.Reward
                .Select(reward => reward.Reward)
                .OfType<CharacterReward>()
                .Select(reward => reward.CharacterId)
                .FirstOrDefault();
        public string CollectibleTag => Scoring.CollectibleTag;
        public int CollectedAmountInLevel => Scoring.CollectedAmountInLevel;
        public bool IsEligibleForMultiplier => Scoring.IsEligibleForMultiplier;
        public bool HasScoreMultiplier => Scoring.HasScoreMultiplier;

        /// <summary>
        /// Always a single entry holding whatever MandatoryDlc was tuned to, null included.
        /// </summary>
        IEnumerable<string> IDownloadableContent.MandatoryDlcs => new[] { MandatoryDlc };
        IEnumerable<string> IDownloadableContent.AdditionalDlcs => Enumerable.Empty<string>();
        
        protected override void OnInit()
        {
        }
        
	    /// <summary>
	    /// Runs the base copy first, then hands the three listed scoring values to
	    /// CopyCachedTemplateDataTo together with the other event's Scoring. The keys are built
	    /// with nameof, so renaming those Scoring properties keeps the keys in step. The cast
	    /// throws InvalidCastException if other is a different event type.
	    /// </summary>
	    protected override void CopyProgressFrom(SocialEvent<BattlePassProgressLevelCompleteScoring, BattlePassRewarding> other)
        {
            base.CopyProgressFrom(other);
            var socialEvent = (BattlePassProgressEvent)other;
            var scoringKeysToCopy = new List<string>() {
                nameof(Scoring.CollectibleTag),
                nameof(Scoring.IsEligibleForMultiplier),
                nameof(Scoring.HasScoreMultiplier)
            };
            Scoring.CopyCachedTemplateDataTo(scoringKeysToCopy, socialEvent.Scoring);
        }
    }
}
