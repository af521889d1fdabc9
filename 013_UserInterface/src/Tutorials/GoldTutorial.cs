/*
 * Walks the player through the gold reward on the level-completed screen. ShowGoldReward composes
 * a one-frame wait with page filters on LevelCompleted.Page, then moves to WaitForGoldFlyerAnim.
 * That step filters for a finished flier fight before moving to ShowGoldTopBar. Finished hides the
 * HUD tutorial background. OnAppFocusLost re-enables the piggy bank, triggers a position-restore
 * event, and runs the menu character's unload command if there is one. The nested Condition sets a
 * flag when the rewards animation completes and sends Done on the first level intro load after
 * that.
 */
using Game.Components;
using Game.Scripts;
using Game.Tutorials;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Screens;

namespace UserInterface.Tutorials
{
    public class GoldTutorial : TutorialBase<GoldTutorial.Step>
    {
        public enum Step
        {
            ShowGoldReward,
            WaitForGoldFlyerAnim,

            ShowGoldTopBar,

            Finished,
        }

        public override string ID => "GoldTutorial";

        private readonly TutorialABTestVersion version;

        /// <summary>
        /// Shorthand accessors, read from the context on each use.
        /// </summary>
        private LevelCompleted LevelCompleted => Context.LevelCompleted;

        private IngameHUD IngameHUD => Context.HUD;

        /// <summary>
        /// Stores the test version and sets the inherited position flags, with the first one false.
        /// </summary>
        public GoldTutorial(TutorialABTestVersion version) : base()
        {
            this.version = version;

            isMickeyCooAssumingPosition = false;
            isMickeyCooAssumingPositionEnabled = true;
            isMickeyCooEnabled = true;
        }

        public override void OnAppFocusLost()
        {
            Context.GoldPiggyBank.Disable = false;
            Context.EventSystem.Trigger("restore-mickey-position");
            Context.LevelCompleted.MenuCharacter.unloadCommand?.execute(this);
        }

        protected override void StartStep(Step step)
        {
            switch (step)
            {
                case Step.ShowGoldReward:
                    // Three parts in order: one frame, then an interactive page with a current
                    // flight list and an unfinished flier fight, then a non-interactive page with
                    // an unfinished flier fight. After the last part, the final page from the
                    // context is passed into a Not match and the tutorial moves to
                    // WaitForGoldFlyerAnim.
                    new TutorialCondition.CompositionCondition(
                            cs => cs.WaitNextFrame(), // So LevelCompleted.Page.Interactive is right.
                            cs => LevelCompleted.Page
                                .Filter(p => p.Interactive)
                                .Filter(p => p.Current?.flight?.flights != null)
                                .Filter(p => p[Page.Element.Flier]?.Fight != null)
                                .Filter(p => !p[Page.Element.Flier].Fight.isFinished),
                            cs => LevelCompleted.Page
                                .Filter(p => !p.Interactive)
                                .Filter(p => p[Page.Element.Flier]?.Fight != null)
                                .Filter(p => !p[Page.Element.Flier].Fight.isFinished)
                        ).OnLastCondition(
                            test =>
                            {
                                var first = test.Context.Last() as LevelCompleted.Page;
                                LevelCompleted.Page.Not(p => p.Equals(first));
                                return test.Next(
                                    tutorial: tutorial,
                                    step: Step.WaitForGoldFlyerAnim);
                            }
                        ).Start(tutorial);
                    break;

                case Step.WaitForGoldFlyerAnim:
                    // Filters for a page with an unfinished flier fight, then for a finished fight
                    // on the last page, and moves to ShowGoldTopBar on the first page. Each ?.
                    // stops the chain if that page result is null.
                    LevelCompleted.Page
                        .Filter(p => p[Page.Element.Flier]?.Fight != null)
                        .Filter(p => !p[Page.Element.Flier].Fight.isFinished)
                        .OnLastPage?
                        .Filter(p => p[Page.Element.Flier].Fight.isFinished)
                        .OnFirstPage?
                        .Next(
                            tutorial: tutorial,
                            step: Step.ShowGoldTopBar);
                    break;

                case Step.Finished:
                    Context.HUD.ShowTutorialBackground(false);
                    break;
            }
        }

        protected override void EndStep(Step step)
        {
        }

        /// <summary>
        /// Re-enables the shape-and-color bar and the piggy bank, then advances the tutorial; the
        /// state argument is ignored.
        /// </summary>
        private void CompleteGoldTopBar(object state)
        {
            Context.MainMenu.shapeAndColorBar.enabled = true;
            Context.GoldPiggyBank.Disable = false;
            tutorial.NextStep();
        }

        public class Condition : TutorialCondition
        {
            /// <summary>
            /// Set once the rewards animation ends. Level loads before that send nothing.
            /// </summary>
            bool canExecute = false;

            protected override void RegisterEvents()
            {
                Context.Level.EventSystem.On(Ixtarex.Engine.UI.Controls.Level.Event.Loaded, OnLevelIntroLoaded);
                Context.LevelCompleted.EventSystem.On(LevelCompleted.Event.AnimationComplete, OnShowRewardsAnimationCompleted);
                Context.MenuMachine.EventSystem.On(MenuMachine.Event.RestartGame, OnGameRestart);
            }

            /// <summary>
            /// Removes the same three handlers that RegisterEvents adds.
            /// </summary>
            protected override void UnregisterEvents()
            {
                Context.Level.EventSystem.RemoveOn(Ixtarex.Engine.UI.Controls.Level.Event.Loaded, OnLevelIntroLoaded);
                Context.LevelCompleted.EventSystem.RemoveOn(LevelCompleted.Event.AnimationComplete, OnShowRewardsAnimationCompleted);
                Context.MenuMachine.EventSystem.RemoveOn(MenuMachine.Event.RestartGame, OnGameRestart);
            }

            void OnShowRewardsAnimationCompleted()
            {
                canExecute = true;
            }

            void OnLevelIntroLoaded(string levelId)
            {
                if (!canExecute)
                    return;

                SendEvent(Event.Done);
            }

            void OnGameRestart(Game.Scripts.Events.GameRestartEventArgs arg)
            {
            }
        }
    }
}
