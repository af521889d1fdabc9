/*
 * Loading screen that shows a cycling crab animation while leaderboard data is fetched for a
 * power-up leaderboard event. When it is added to the stage, it sets up text and the crab clip and
 * starts rendering with OnEnd as the completion callback. OnEnd fetches the data and, if the event
 * has a valid reward config, waits until its rewarding info exists. It then replaces every screen
 * with the Leaderboard screen. If any step throws, it only closes the dialog.
 */
using Game;
using Game.DataTables;
using Game.Leaderboard;
using Game.SocialEvents;
using Game.SocialEvents.ConcreteEvents;
using Game.SocialEvents.Types;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Templates;
using TimeSpan = System.TimeSpan;
using Game.SocialEvents.Rewarding;

namespace UserInterface.Screens
{
    /// <summary>
    /// This is the UI screen that shows a waiter while data is being loaded.
    /// </summary>
    public partial class LeaderboardDataWaiter: UIMenu
    {
        public TemplateBg bg;
        public  Textfield textTitle;
        public  Textfield textDesc;
        public  MovieClip render;
        public UIButton btnRetry;
        public  UIButton btnClose;
        private List<GameObject> fadeObjects;

        private int currentCrabAnimationClipIndex;
        private EmbeddedAnimatorComponent crabAnimator;
        /// <summary>
        /// Order of clips played in a loop; the index wraps modulo 9, the length of this array.
        /// </summary>
        private string[] crabAnimationClips;

        private readonly TriggerPowerUpLeaderboardEvent leaderboardEvent;
        private CancellationTokenSource cancellationSource;

        public LeaderboardDataWaiter(TriggerPowerUpLeaderboardEvent leaderboardEvent) : base("UI_Loading")
        {
            this.leaderboardEvent = leaderboardEvent;
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            bg.SetScreenSize(stage.StageWidth, stage.StageHeight);
            HideButtons();
            ShowHeaderIcons(false);
            fadeObjects = new List<GameObject>();
            textDesc.autoSize = true;
            btnRetry.autoSize = true;
            // Textfield sizes itself from the localized text set just below.
            btnRetry.y = 36; // some value to make the button same size as is in the fla of this screen.
            textDesc.text = loc_Commons_crab_is_cooking;
            textTitle.text = leaderboardEvent.Title;
            btnClose.TouchTap += BtnClose_TouchTap;
            currentCrabAnimationClipIndex = 0;
            crabAnimationClips = new string[]
            {
                "Idle", "Dance", "Thinking", "Nervous", "Nervous_Loop", "Confused", "Yawn", "Sleepy", "Surprised"
            };
            var fla = scene.GetLibraryMovieClip("characters_002/characters_002");
            var crabMovieClip = fla.CreateMovieClip("MC_GeneralCrab");
            var crabSprite = new GameObject("MC_GeneralCrab");
            render.AddChild(crabSprite);
            fadeObjects.Add(crabSprite);
            crabSprite.MyDisplayObject = crabMovieClip;
            crabAnimator.TargetObjectName = "MC_GeneralCrab";
            crabAnimator.movieClipProvider = fla;
            crabAnimator.Animator.EventHandlers += CrabAnimator_EventHandlers;
            crabAnimator.Animator.Play(crabAnimationClips[currentCrabAnimationClipIndex]);
            // Fire-and-forget: errors inside OnEnd are handled there, not by this call.
            Render(OnEnd).FireAndForget();
        }

        private async void OnEnd()
        {
            var ldbDataComponent = Core.Scene.Components.GetOrAdd<Game.Leaderboard.LeaderboardComponent>();
            LeaderboardData leaderboardData = null;
            LeaderboardRewards leaderboardRewards = null;
            try
            {
                leaderboardData = await ldbDataComponent.GetDataAsync();
                leaderboardRewards = leaderboardEvent.Type as LeaderboardRewards;
                // Waits only when the event carries a valid reward config; it yields one frame at
                // a time until RewardingInfo is set.
                if (leaderboardRewards != null && leaderboardRewards.IsConfigValid())
                    while (leaderboardRewards.RewardingInfo == null) //wait for rewarding to be initialized
                        await Task.Yield();
            }
            catch (Exception)
            {
                // Any failure in fetching or waiting closes the dialog without showing the
                // leaderboard.
                this.CloseDialog();
                return;
            }
            this.CloseDialog();
            // Opens the Leaderboard with no previous rank and no rewarding step.
            PushRemoveAll(new Leaderboard(leaderboardData, leaderboardEvent));
        }

        private void CrabAnimator_EventHandlers(object sender, AnimatorEventArgs e)
        {
            // On each clip end while the screen is loaded, advances to the next clip, so Surprised
            // wraps back to Idle.
            if (e.Type == AnimatorEventType.AnimationEnd && isLoaded)
            {
                currentCrabAnimationClipIndex = (currentCrabAnimationClipIndex + 1) % 9;
                crabAnimator.Animator.Play(crabAnimationClips[currentCrabAnimationClipIndex]);
            }
        }

        protected override void OnResize(object sender, EventArgs e)
        {
            // Resize events can arrive while the screen is off stage, so sizing is skipped then.
            if (stage == null)
            {
                return;
            }
            bg.SetScreenSize(stage.StageWidth, stage.StageHeight);
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            Close();
        }

        private void Close()
        {
            // Closing only cancels a pending source; it does not pop the screen itself.
            if (cancellationSource != null && cancellationSource.Token.CanBeCanceled)
                cancellationSource.Cancel();
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            cancellationSource?.Dispose();
            // Detaches from the animator so clip-end events stop driving this screen after
            // removal.
            crabAnimator.Animator.EventHandlers -= CrabAnimator_EventHandlers;
            base.OnRemovedFromStage(sender, e);
            btnClose.TouchTap -= BtnClose_TouchTap;
        }

        public override InteractiveObject BackKeyHandler => this;
    }
}
