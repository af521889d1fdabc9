/*
 * Defines the ten-level challenge event, pairing trial-based level-complete scoring with milestone
 * rewarding. Most configurable values come from event tuning keys such as _title and _levels_file.
 * The DLC lists combine the tuned mandatory DLC with the DLC of each scoring's levels source.
 * Three static debug commands act on the scoring of every event held by the SEM component, not
 * only this one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Game.Components;
using Game.Levels;
using Game.Rewards;
using Game.SocialEvents.Rewarding;
using Game.SocialEvents.Scoring;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Game.SocialEvents.TemplateReaders;

namespace Game.SocialEvents.ConcreteEvents.TenLevelChallengeEvent
{
    public class TenLevelChallengeEvent : SocialEvent<TrialBasedLevelCompleteScoring, MilestoneRewarding>, IHasIrisAsset, IDownloadableContent, IShowableEventContent
    {
        /// <summary>
        /// Listed under the Events debug group. Each call adds exactly 1 progress to every
        /// trial-based scoring found at that moment.
        /// </summary>
        [DebugAttribute("Events")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GainLevelChallengeProgress()
            => AllScoring.ToList().ForEach(s => s.GainProgress(1));

        /// <summary>
        /// The counterpart of the gain command, removing 1 progress from each scoring.
        /// </summary>
        [DebugAttribute("Events")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoseLevelChallengeProgress()
            => AllScoring.ToList().ForEach(s => s.LoseProgress(1));

        [DebugAttribute("Events")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StopLevelChallengeCooldown()
            => AllScoring.ToList().ForEach(s => s.StopCooldown());

        /// <summary>
        /// Resolved through Find on every access rather than cached.
        /// </summary>
        private static LevelManager LevelManager { [MethodImpl(MethodImplOptions.NoInlining)] get => Find.First<LevelManager>(); }

        private static SEMComponent SemComponent { [MethodImpl(MethodImplOptions.NoInlining)] get => Find.First<SEMComponent>()!; }

        /// <summary>
        /// Materialised with ToArray, so a debug command works on a fixed snapshot of the scorings
        /// taken when the property is read. Each read also repeats the SEMComponent lookup.
        /// </summary>
        private static IEnumerable<TrialBasedLevelCompleteScoring> AllScoring { [MethodImpl(MethodImplOptions.NoInlining)] get =>
            SemComponent.AllEvents.Select(e => e.Scoring)
                       .OfType<TrialBasedLevelCompleteScoring>()
                       .ToArray(); }

        [EventTuning("_title", SEMTemplateAttribute.EventTemplateType.Text, null, null)]
        public MultilingualString Title { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [EventTuning("_levels_file", SEMTemplateAttribute.EventTemplateType.PlainText, null, null)]
        public string LevelsFile { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [EventTuning("_mandatory_dlc", SEMTemplateAttribute.EventTemplateType.PlainText, null, null)]
        public string MandatoryDlc { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [EventTuning("_theme", SEMTemplateAttribute.EventTemplateType.PlainText, null, null)]
        public string Theme { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Read from a single-choice list typed as QuantifiedReward, unlike the plain-text entries
        /// above.
        /// </summary>
        [EventTuning("_main_character_id", SEMTemplateAttribute.EventTemplateType.SingleList, typeof(QuantifiedReward), null)]
        public QuantifiedReward MainCharacter { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [EventTuning("_event_status_bg", SEMTemplateAttribute.EventTemplateType.SingleList, typeof(IrisAssetPath), null)]
        public IrisAssetPath EventStatusBg { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public string EventTitle { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public string UIEventId { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public bool IsBattlePass { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string ShowableCharacter { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public string CollectibleTag { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public int CollectedAmountInLevel { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public bool IsEligibleForMultiplier { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public bool HasScoreMultiplier { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public IrisAssetPath MainScreenBg { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public override int RequiredLevel { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void CopyProgressFrom(SocialEvent<TrialBasedLevelCompleteScoring, MilestoneRewarding> other)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnInit()
        {
        }

        /// <summary>
        /// Puts the tuned MandatoryDlc first, then one entry per scoring. For example, MandatoryDlc
        /// "core" with scorings on "packA" and "packB" yields core, packA, packB.
        /// </summary>
        IEnumerable<string> IDownloadableContent.MandatoryDlcs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => new[] { MandatoryDlc }.Concat(Scoring.ConvertAll(s => s.LevelsSource.Location.Dlc));
        }

        /// <summary>
        /// The same per-scoring DLC entries without MandatoryDlc, so every additional DLC also
        /// appears in the mandatory list.
        /// </summary>
        IEnumerable<string> IDownloadableContent.AdditionalDlcs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Scoring.ConvertAll(s => s.LevelsSource.Location.Dlc);
        }
    }
}
