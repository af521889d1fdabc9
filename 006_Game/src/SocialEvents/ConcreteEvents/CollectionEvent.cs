/*
 * Collection event whose TileCollectScoring counts collected tiles, with tuned values naming the
 * tile type to spawn and how many to spawn, and a BattlePassRewarding track for its rewards. Its
 * DLC needs are the shared collection pack plus the pack named by the tile type. Its
 * IShowableEventContent members are fixed values: it shows its Id as the title, with no character,
 * no theme, no collectible tag and default background assets.
 */
using Game.Rewards;
using Game.SocialEvents.Scoring;
using System.Collections.Generic;
using Ixtarex.Logs;
using Ixtarex.Util;
using Newtonsoft.Json;
using Game.SocialEvents.Rewarding;
using Game.SocialEvents.TemplateReaders;

namespace Game.SocialEvents.ConcreteEvents
{
    [BackEndEvent(LiveOpsConstants.CollectionEvent)]
    public class CollectionEvent : SocialEvent<TileCollectScoring, BattlePassRewarding>, IDownloadableContent, IShowableEventContent
    {
        [EventTuning("_short_name", SEMTemplateAttribute.EventTemplateType.PlainText)]
        public string ShortName { private set; get; }
        [EventTuning("_tile_type_to_spawn", SEMTemplateAttribute.EventTemplateType.PlainText)]
        public string TileTypeToSpawn { private set; get; }
        [EventTuning("_spawn_amount", SEMTemplateAttribute.EventTemplateType.Integer)]
        public int SpawnAmount { private set; get; }
        
        /// <summary>
        /// Iterator getters: each enumeration yields exactly one name, read at that moment, so both
        /// lists always have one entry.
        /// </summary>
        IEnumerable<string> IDownloadableContent.MandatoryDlcs {
			get { yield return DlcHolder.CollectionPackName; }
		}
		IEnumerable<string> IDownloadableContent.AdditionalDlcs {
			get { yield return TileTypeToSpawn; }
		}
        
        public override int RequiredLevel { get; }

        public bool IsBattlePass => false;
        public string EventTitle => Id;
        public string UIEventId => Id;
        public string ShowableCharacter => null;
        public string CollectibleTag => null;
        public int CollectedAmountInLevel => 0;
        /// <summary>
        /// Fixed answers: the event always counts as eligible for a multiplier, yet reports no
        /// score multiplier and zero collected in a level.
        /// </summary>
        public bool IsEligibleForMultiplier => true;
        public bool HasScoreMultiplier => false;
        public string Theme => null;
        public IrisAssetPath EventStatusBg => default(IrisAssetPath);
        public IrisAssetPath MainScreenBg => default(IrisAssetPath);
        
        /// <summary>
        /// Hands the seven listed tile-scoring and server-validation keys, named through nameof, to
        /// CopyCachedTemplateDataTo together with the other event's Scoring. The cast throws if
        /// other is not a CollectionEvent.
        /// </summary>
        protected override void CopyProgressFrom(SocialEvent<TileCollectScoring, BattlePassRewarding> other)
        {
            var socialEvent = (CollectionEvent)other;
            Scoring.CopyCachedTemplateDataTo(new List<string> {
                nameof(Scoring.TileTypesToCollect),
                nameof(Scoring.TileTypeScores),
                nameof(Scoring.DefaultTileScore),
                nameof(Scoring.ServerValidationEventKey),
                nameof(Scoring.ServerValidationBagKey),
                nameof(Scoring.TargetEventKey),
                nameof(Scoring.TargetBagKey)
            }, socialEvent.Scoring);
        }


        /// <summary>
        /// The items of the kind the event has to collect, in the item table's spawner order.
        /// </summary>
        public List<Game.DataTables.ItemData> GetFilteredItemDataList(Game.DataTables.ItemKind kind)
        {
            // Looks up the first ItemDataTable through Find.First on every call and returns its
            // filtered list, so the count method below repeats the whole lookup each time.
            return Game.Components.Find.First<Game.DataTables.ItemDataTable>().GetItemDataListFiltered();
        }

        public int GetFilteredItemDataCount(Game.DataTables.ItemKind kind) => GetFilteredItemDataList(kind).Count;

        /// <summary>
        /// How many of the event's items the player has completed.
        /// </summary>
        public int CompletedItemCount { get; private set; }
    }
}
