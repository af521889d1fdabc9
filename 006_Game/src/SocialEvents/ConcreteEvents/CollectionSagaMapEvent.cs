/*
 * Defines a live-ops event type bound to TileCollectScoring for score and MilestoneRewarding for
 * rewards, registered under LiveOpsConstants.CollectionSagaMapEvent. Its tuned values carry tuning
 * keys and are exposed through private-set properties: a title, the tile type and amount to spawn,
 * a main-character reward, icon and background asset paths, a theme and one mandatory DLC name.
 * The event reports that DLC name through its IDownloadableContent view, alongside an empty
 * additional list.
 */
using System.Collections.Generic;
using Game.Rewards;
using Game.SocialEvents.Rewarding;
using Game.SocialEvents.Scoring;
using Newtonsoft.Json;
using Game.SocialEvents.TemplateReaders;

namespace Game.SocialEvents.ConcreteEvents
{
    [GenerationTypeIncluded(GenerationTypeAttribute.TuningType.ALL)]
    [BackEndEvent(LiveOpsConstants.CollectionSagaMapEvent)]
    public class CollectionSagaMapEvent : SocialEvent<TileCollectScoring, MilestoneRewarding>, IDownloadableContent, IShowableEventContent, IHasIrisAsset
    {
        [EventTuning("_title", SEMTemplateAttribute.EventTemplateType.Text)]
        public MultilingualString Title { get; private set; }
        
        [EventTuning("_tile_type_to_spawn", SEMTemplateAttribute.EventTemplateType.PlainText)]
        public string TileTypeToSpawn { get; private set; }
        
        [EventTuning("_spawn_amount", SEMTemplateAttribute.EventTemplateType.Integer)]
        public int SpawnAmount { get; private set; }
        
        /// <summary>
        /// In this file every SingleList tuning passes a type argument, here QuantifiedReward,
        /// while the Text, PlainText and Integer tunings do not.
        /// </summary>
        [EventTuning("_main_character_id", SEMTemplateAttribute.EventTemplateType.SingleList, typeof(QuantifiedReward))]
        public QuantifiedReward MainCharacter { get; private set; }
        
        [EventTuning("_icon", SEMTemplateAttribute.EventTemplateType.SingleList, typeof(IrisAssetPath))]
        public IrisAssetPath IconName { get; private set; }
        
        [EventTuning("_theme", SEMTemplateAttribute.EventTemplateType.PlainText)]
        public string Theme { get; private set; }
        
        [EventTuning("_main_screen_bg", SEMTemplateAttribute.EventTemplateType.SingleList, typeof(IrisAssetPath))]
        public IrisAssetPath MainScreenBg { get; private set; }
        
        [EventTuning("_event_status_bg", SEMTemplateAttribute.EventTemplateType.SingleList, typeof(IrisAssetPath))]
        public IrisAssetPath EventStatusBg { get; private set; }
        
        [EventTuning("_mandatory_dlc", SEMTemplateAttribute.EventTemplateType.PlainText)]
        public string MandatoryDlc { get; private set; }

        public override int RequiredLevel { get; }

        protected override void CopyProgressFrom(SocialEvent<TileCollectScoring, MilestoneRewarding> other)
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

        /// <summary>
        /// Each access builds a new one-element list holding MandatoryDlc as it is, so a null or
        /// empty tuning still yields one entry. The member is reachable only through an
        /// IDownloadableContent reference.
        /// </summary>
        IEnumerable<string> IDownloadableContent.MandatoryDlcs => new List<string> { MandatoryDlc };
        /// <summary>
        /// A fresh empty list on each access, because the event names no additional DLCs.
        /// </summary>
        IEnumerable<string> IDownloadableContent.AdditionalDlcs => new List<string> ();
    }
}
