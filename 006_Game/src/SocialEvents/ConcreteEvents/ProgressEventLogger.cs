/*
 * Writes a snapshot of a ProgressEvent to the log, one labelled line per fact, each string built
 * from the event at the moment it is read. ProgressEvent must be set before LogInfo is called,
 * since every logged line dereferences it, and localization turns the title and description into
 * text.
 */
using Ixtarex.Engine;
using System.Linq;
using Ixtarex.Logs;

namespace Game.SocialEvents.ConcreteEvents
{
    public class ProgressEventLogger
    {
        [Dependency] private readonly LocalizationComponent localization = null;

        [RuntimeData]
        public ProgressEvent ProgressEvent { get; set; }

        [RuntimeData]
        public string Header { get; set; }

        /// <summary>
        /// Lines appear in the order of these calls, eight in all.
        /// </summary>
        public void LogInfo()
        {
            Log.Info(IsAvailable);
            Log.Info(Score);
            Log.Info(Title);
            Log.Info(Description);
            Log.Info(HasProgress);
            Log.Info(Progress);
            Log.Info(IsActiveOnCurrentLevel);
            Log.Info(ScoreMilestones);
        }

        private string IsAvailable => "Is available: " + ProgressEvent.IsAvailable;
        private string Score => "Score: " + ProgressEvent.Scoring.Amount.ToString();
        private string ClaimsCount => "Claims count: " + ProgressEvent.ClaimsCount.ToString();
        private string Title => "Title: " + ProgressEvent.Title.Localize(localization);
        private string Description => "Description: " + ProgressEvent.Description.Localize(localization);
        private string HasProgress => "Has progress: " + ProgressEvent.HasProgress.ToString();
        /// <summary>
        /// ProgressProportion is appended unscaled before the percent sign, so the text shows
        /// whatever scale that value uses.
        /// </summary>
        private string Progress => "Progress: " + ProgressEvent.ProgressProportion.ToString() + "%";
        private string IsActiveOnCurrentLevel => "Is active on current level: " + ProgressEvent.IsActiveOnCurrentLevel.ToString();

        /// <summary>
        /// Lists each milestone's RequiredTokens in milestone order. Milestones needing 100 and 250
        /// give the label followed by 100 and 250 joined by JoinWithComma.
        /// </summary>
        private string ScoreMilestones => "Scores: " + ProgressEvent.Rewarding.Milestone.Select(x => x.RequiredTokens.ToString()).JoinWithComma();
        /// <summary>
        /// Each milestone's item types are joined, then those strings are joined again with the
        /// same helper, so the output does not mark where one milestone ends and the next begins.
        /// </summary>
        private string Rewards => "Rewards: " + ProgressEvent.Rewarding.Milestone.Select(x => x.Rewards.ItemTypes.JoinWithComma()).JoinWithComma();
        private string AllUnclaimedRewards => "All unclaimed rewards: " + ProgressEvent.Rewarding.AllUnclaimedMilestones.Select(x => x.Rewards.ItemTypes.JoinWithComma()).JoinWithComma();
    }
}
