/*
 * Shows two reward icons for a degrading win streak event: the left one from the previous progress
 * rewards and the right one from the current ones. The icons load each time the panel is added to
 * the stage, through a new RewardIconLoader for each icon. A cancellation source is cancelled on
 * removal and renewed on the next add. The right icon is skipped if cancellation is requested
 * after the left one has loaded.
 */
using Ixtarex.Aspects;
using Game.SocialEvents.ConcreteEvents;
using Game.Rewards;
using Ixtarex.Engine.Utils;
using System;
using System.Threading;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using UserInterface.Screens.DegradingWinStreakEventScreen;

namespace UserInterface.MovieClips
{
    [RuntimeExecutable("UserInterface.MovieClips", "MovieClip")]
    public class DegradingWinStreakEventProgressPanel : EventProgressPanel
    {
        public Ixtarex.Engine.UI.Flash.Display.MovieClip iconLeft;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip iconRight;

        private IReadOnlyCollection<QuantifiedReward> CurrentProgressRewards { get; }
        private IReadOnlyCollection<QuantifiedReward> PreviousProgressRewards { get; }

        private readonly DegradingWinStreakEvent degradingWinStreakEvent;
        /// <summary>
        /// Cancelled on removal; a fresh source is created when the panel is added again.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        public DegradingWinStreakEventProgressPanel(DegradingWinStreakEvent degradingWinStreakEvent)
        {
            this.degradingWinStreakEvent = degradingWinStreakEvent;
            this.cancellationTokenSource = new CancellationTokenSource();

            AddedToStage += OnAddedToStage;
            RemovedFromStage += OnRemovedFromStage;
        }

        private void OnAddedToStage(object sender, EventArgs args)
        {
            // A fresh source is made only when the old one was cancelled, so the first add after
            // construction reuses the constructor's source.
            if (this.cancellationTokenSource.IsCancellationRequested)
            {
                this.cancellationTokenSource.Dispose();
                this.cancellationTokenSource = new CancellationTokenSource();
            }
            LoadIcons();
        }

        private void OnRemovedFromStage(object sender, EventArgs args)
        {
            this.cancellationTokenSource.Cancel();
        }

        private void LoadIcons()
        {
            // The token is taken once at the start, so the check below reads the source that was
            // in use when loading began, even if a later add replaces it.
            var token = cancellationTokenSource.Token;
            LoadIcon(iconLeft, PreviousProgressRewards);

            if (token.IsCancellationRequested)
                return;

            LoadIcon(iconRight, CurrentProgressRewards);
        }

        private void LoadIcon(MovieClip render, IReadOnlyCollection<QuantifiedReward> quantifiedRewards)
        {
            new RewardIconLoader { QuantifiedRewards = quantifiedRewards, Render = render }.LoadIcon();
        }
    }
}
