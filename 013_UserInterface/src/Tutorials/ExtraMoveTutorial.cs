/*
 * Runs the extra-move lesson. StartStep waits for gameplay to start, highlights black tiles with a
 * narrative, and waits for the level to end. It then shows the moves message for 3 seconds and
 * waits for the level end again, which leads to FreePlay or jumps to Finished. Reminder, free-play
 * and level-end cases follow. ShowReminder shares one highlight sprite, hole, between the tap and
 * reminder steps and creates it only once. FreePlay detaches it, and LevelEndSequence reads its
 * position. ClusterCollected resets the narrative and is removed in the Wait and WaitAgain steps.
 */
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Game.Scripts.Conditions;

namespace UserInterface.Tutorials
{
    public class ExtraMoveTutorial : TutorialBase<ExtraMoveTutorial.Step>
    {
        public enum Step
        {
            WaitForFirstStageTransition,
            ShowTapOnBalls,
            Wait,

            ShowMovesIndicator,
            WaitAgain,

            ShowReminder,
            FreePlay,
            LevelEndSequence,
            Finished,
        }

        public override string ID => "ExtraMoveTutorial";

        private FreeBlastTapLogic tapLogic;
        /// <summary>
        /// Created on the first ShowReminder call and reused after that. LevelEndSequence checks it
        /// for null before reading its position.
        /// </summary>
        private Sprite hole;

        protected override void OnStart()
        {
        }

        protected override void OnStop()
        {
            Context.TapInputListener.Enabled = true;
        }

        protected override void StartStep(Step step)
        {
            switch (step)
            {
                case Step.WaitForFirstStageTransition:
                    TutorialCondition
                        .WaitForEvent(EventSystem, "start-ui-to-gameplay-transition")
                        .Start(tutorial);
                    break;

                case Step.ShowTapOnBalls:
                    ShowTapOnBalls("Tutorial_ExtraMove_1");
                    break;

                case Step.Wait:
                    // While waiting, tap logic is off and the cluster handler and touch mask are
                    // removed.
                    tapLogic.Enabled = false;
                    TutorialCondition
                        .WaitForEvent(Context.LevelManager.EventSystem, LevelManager.Event.LevelEnded)
                        .Start(tutorial);

                    Context.CurrentLevel.CurrentRound.MainBoardController.EventSystem.RemoveOn<Cluster>(ClusterCollector.Event.ClusterCollected, ClusterCollected);
                    tapLogic.TouchMask.HideMask();
                    break;

                case Step.ShowMovesIndicator:
                    tapLogic.Enabled = false;
                    tapLogic.TouchMask.ShowMask();

                    Context.Narrative.Show("Tutorial_ExtraMove_2");
                    Context.Narrative.ShowEncouragementText("Message_Extra_Move");

                    // Leaves both messages on screen for 3 seconds before the step ends.
                    TutorialCondition.WaitForDelay(tutorial, 3).Start(tutorial);
                    break;

                case Step.WaitAgain:
                    // Once the level ends, this is chained with Then to FreePlay and with Jump to
                    // Finished.
                    TutorialCondition
                        .WaitForEvent(Context.LevelManager.EventSystem, LevelManager.Event.LevelEnded)
                        .Then(
                            tutorial: tutorial,
                            step: Step.FreePlay)
                        .Jump(
                            tutorial: tutorial,
                            step: Step.Finished)
                        .Start(tutorial);

                    Context.CurrentLevel.CurrentRound.MainBoardController.EventSystem.RemoveOn<Cluster>(ClusterCollector.Event.ClusterCollected, ClusterCollected);
                    break;

                case Step.ShowReminder:
                    ShowReminder("Tutorial_ExtraMove_3", tapOnMoves: true);
                    // Ends the reminder when the tap logic reports a collected cluster.
                    TutorialCondition.WaitForEvent(tapLogic, FreeBlastTapLogic.Event.ClusterCollected).Start(tutorial);
                    break;

                case Step.FreePlay:

                    // Takes the highlight off the display list. The null checks cover a sprite
                    // that was never created or has already been removed.
                    hole?.parent?.RemoveChild(hole);
                    tapLogic.Enabled = true;
                    tapLogic.TouchMask.HideMask();

                    Context.FireWorks.Show(FireWorks.Type.StarsBox);
                    tapLogic.Enabled = true;
                    Context.GamePlay.FocusLastCellOnPortrait();
                    Context.Narrative.Hide();
                    Context.Narrative.ShowEncouragementText("Tutorial_ExtraMove_3");
                    break;

                case Step.LevelEndSequence:
                    if (hole != null)
                    {
                        hole.removeChild(Context.MovieClip);
                        Context.MovieClip.x = hole.x;
                        Context.MovieClip.y = hole.y;
                    }

                    // Sets the global clock back to a speed multiplier of 1 before waiting for the
                    // level-end movie.
                    Context.GlobalClock.SpeedMultiplier = 1.0f;

                    TutorialCondition.WaitForEvent(Context.EventSystem, Events.LevelEndMovieFinish).Start(tutorial);
                    break;
            }
        }

        protected override void EndStep(Step step)
        {
            switch (step)
            {
                // Leaving WaitAgain clears the narrative.
                case Step.WaitAgain:
                    Context.Narrative.Reset();
                    break;
            }
        }

        private void ShowTapOnBalls(string textID)
        {
            ShowReminder(textID, tapOnMoves: false);
        }

        /// <summary>
        /// Shared by the first tap step and the reminder. With tapOnMoves, the objectives cache
        /// transform is passed as the display point for the repeated text; otherwise null is
        /// passed.
        /// </summary>
        private void ShowReminder(string textID, bool tapOnMoves)
        {
            Context.Narrative.Show(textID);

            IBoardCondition BlackTileCondition()
            {
                return new TileCondition(tile => tile.Color == TileColor.Black);
            }

            tapLogic.TouchMask.ShowMask();

            // Only the first call highlights, with black tiles and 6 and 0 passed to
            // HighlightTiles; later calls keep the same sprite.
            if (hole == null)
                hole = tapLogic.HighlightTiles(BlackTileCondition, 6, 0);

            // Tap input is turned on here while the mask is shown.
            Context.TapInputListener.Enabled = true;

            var displayCachePoint = tapOnMoves ? Context.Hud.InfoPanel.ObjectivesCache.transform : null;
            Context.Narrative.ShowRepeated(textID, displayCachePoint: displayCachePoint);
        }
        /// <summary>
        /// Resets the narrative whenever a cluster is collected while this handler is attached.
        /// </summary>
        private void ClusterCollected(Cluster cluster)
        {
            Context.Narrative.Reset();
        }
    }
}
