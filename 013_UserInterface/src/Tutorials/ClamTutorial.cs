/*
 * Runs the clam lesson on top of TutorialBase: StartStep is called with each Step value, and each
 * case arms one or more TutorialConditions started on the tutorial that end the step. OnStart
 * opens the first clam found on board level 0 and taps it. The ShowTapOnBalls helper shows a
 * narrative text, masks touches, highlights green tiles and waits for a clam in the OpenTwo state.
 * ClusterCollected is subscribed to the main board controller in ShowTapOnPowerUpBalls and removed
 * in the following steps; while it is attached, it resets the narrative on every collected
 * cluster. The hole sprite that the highlight returns is kept, so that LevelEndSequence can move
 * the context movie clip to its position.
 */
using System.Linq;
using Game.Scripts;
using Game.Boosters;
using Game.Scripts.TapLogic;
using Game.Scripts.Conditions;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Tutorials
{
    public class ClamTutorial : TutorialBase<ClamTutorial.Step>
    {
        public enum Step
        {
            WaitForFirstStageTransition,
            ShowTapOnBalls,
            WaitForClosing,
            ShowTapOnPowerUpBalls,
            WaitForPowerUp,
            ShowTapOnPowerUp,
            FreePlay,
            LevelEndSequence,
            Finished,
        }

        public override string ID => "ClamTutorial";

        private FreeBlastTapLogic tapLogic;
        /// <summary>
        /// Highlight container returned by HighlightTiles in ShowTapOnBalls. It stays null until
        /// that runs, which is why LevelEndSequence checks it before use.
        /// </summary>
        private Sprite hole;

        protected override void OnStart()
        {
            // set a single clam on the top level so that we can reveal it and that is it
            Board board = Context.CurrentLevel.CurrentRound.InCage;
            // Level 0 is the top tile level of the caged board. Only the first clam found there is
            // opened and tapped, because the loop returns right after it; with no clam on that
            // level the method does nothing.
            var topLevel = board.GetTilesLevel(0);
            foreach (var tile in topLevel)
            {
                if (tile is ClamBall clam)
                {
                    clam.SetState(ClamBall.State.OpenTwo);
                    tapLogic.TapTile(tile);
                    return;
                }
            }
        }

        protected override void OnStop()
        {
            // ShowTapOnBalls turns tap input off, so stopping the tutorial turns it back on
            // whatever step it stopped in.
            Context.TapInputListener.Enabled = true;
        }

        protected override void StartStep(Step step)
        {
            switch (step)
            {
                case Step.WaitForFirstStageTransition:
                    // Holds until the start UI hands over to gameplay; the event is raised on the
                    // tutorial's own event system.
                    TutorialCondition
                        .WaitForEvent(EventSystem, "start-ui-to-gameplay-transition")
                        .Start(tutorial);
                    break;

                case Step.ShowTapOnBalls:
                    ShowTapOnBalls("Tutorial_Clam_1", 0);
                    break;

                case Step.WaitForClosing:
                    // Two conditions are started for this step: the level ending, and any tile on
                    // the caged board becoming a closed clam.
                    TutorialCondition
                        .WaitForEvent(Context.LevelManager.EventSystem, LevelManager.Event.LevelEnded)
                        .Start(tutorial);

                    // Factory passed to WaitForCondition below. It builds a TileCondition that
                    // matches a clam in the Closed state.
                    static Game.Scripts.Conditions.IBoardCondition ClamCondition()
                    {
                        return new TileCondition(tile => tile is ClamBall clam && clam.State == ClamBall.State.Closed);
                    }

                    // Removes the cluster handler, so collecting a cluster no longer resets the
                    // narrative while the 3-second text is shown.
                    Context.CurrentLevel.CurrentRound.MainBoardController.EventSystem.RemoveOn<Cluster>(ClusterCollector.Event.ClusterCollected, ClusterCollected);
                    Context.Narrative.Show("Tutorial_Clam_2", 3.0);
                    TutorialCondition.WaitForCondition(Context.CurrentLevel.CurrentRound.InCage, ClamCondition).Start(tutorial);
                    break;

                case Step.ShowTapOnPowerUpBalls:
                    Context.Narrative.Hide();
                    // Second highlight pass, with highlightTileStep 1 instead of 0 passed to
                    // HighlightTiles.
                    ShowTapOnBalls("Tutorial_Clam_3", 1);

                    // Only match the green balls
                    tapLogic.MatchCondition = cluster => cluster.All(tile => tile.Color == TileColor.Green);

                    // Wait until the player exploded one clam
                    Booster booster = Context.BoosterApplyEvent.Value.args.booster;
                    // Only a PreUsedPowerUpBooster is expected here. Any other type is logged as
                    // an error, but the step still goes on with that booster.
                    if (booster.GetType() != typeof(PreUsedPowerUpBooster))
                    {
                        Ixtarex.Logs.Log.Error("[TUTORIAL] Now what?");
                    }

                    Context.CurrentLevel.CurrentRound.MainBoardController.EventSystem.On<Cluster>(ClusterCollector.Event.ClusterCollected, ClusterCollected);
                    // Ends the step when BoosterApplyEvent next carries the same booster instance
                    // that was read above.
                    TutorialCondition.WaitForValue(Context.BoosterApplyEvent, args => args.booster == booster).Start(tutorial);
                    break;

                case Step.ShowTapOnPowerUp:

                    Context.Narrative.Show("Tutorial_Clam_4");
                    // Pauses the post-round bubble, naming ClamBall in the event args.
                    EventSystem.Trigger(Events.PausePostRoundBubbleEvent, new PauseBubbleEventArgs(typeof(ClamBall)));
                    Context.CurrentLevel.CurrentRound.MainBoardController.EventSystem.RemoveOn<Cluster>(ClusterCollector.Event.ClusterCollected, ClusterCollected);
                    tapLogic.TouchMask.HideMask();

                    // Matches any power-up ball. It is passed with inverted: true, so the wait is
                    // on the opposite of this match over the caged board.
                    static IBoardCondition PowerUpCondition()
                    {
                        return new TileCondition(tile => tile is PowerUpBall);
                    }

                    TutorialCondition.WaitForCondition(Context.CurrentLevel.CurrentRound.InCage, PowerUpCondition, inverted: true).Start(tutorial);
                    break;

                case Step.FreePlay:

                    Context.FireWorks.Show(FireWorks.Type.StarsBox);
                    // Guided tapping ends here: tap logic is turned off, the board focus and
                    // booster are reset, and the encouragement text is shown before the one-time
                    // check below.
                    tapLogic.Enabled = false;
                    Context.GamePlay.FocusLastCellOnPortrait();
                    ResetBooster();
                    Context.Narrative.Hide();
                    Context.Narrative.ShowEncouragementText("Tutorial_Clam_5");

                    // The stage-transition wait is armed only on the run that first sets the
                    // Clam_Power_Up flag. On later runs this step starts no condition.
                    if (Context.FTUE.IsDone("Clam_Power_Up"))
                    {
                        break;
                    }

                    Context.FTUE.SetDone("Clam_Power_Up");

                    // Inform when the first stage transition ended, so that we skip a few seconds now.
                    TutorialCondition.WaitForEvent(Context.CurrentLevel.CurrentRound.MainBoardController.EventSystem, BoardController.Event.StageTransitionEnded).Start(tutorial);
                    break;

                case Step.LevelEndSequence:
                    // hole exists only if ShowTapOnBalls ran. The context movie clip is detached
                    // from it and placed at its coordinates.
                    if (hole != null)
                    {
                        hole.removeChild(Context.MovieClip);
                        Context.MovieClip.x = hole.x;
                        Context.MovieClip.y = hole.y;
                    }

                    TutorialCondition.WaitForEvent(Context.EventSystem, Events.LevelEndMovieFinish).Start(tutorial);
                    break;
            }
        }

        protected override void EndStep(Step step)
        {
            switch (step)
            {
                // No step needs any work when it ends; the single listed case is empty.
                case Step.ShowTapOnPowerUp:
                    break;
            }
        }

        /// <summary>
        /// Shows textID and masks touches. It then highlights green tiles by passing 3 and
        /// highlightTileStep to HighlightTiles, turns the global tap listener off, repeats the
        /// text, and ends the step once the main board holds a clam in the OpenTwo state.
        /// </summary>
        private void ShowTapOnBalls(string textID, int highlightTileStep)
        {
            Context.Narrative.Show(textID);

            static Game.Scripts.Conditions.IBoardCondition GreenTileCondition()
            {
                return new TileCondition(tile => tile.Color == TileColor.Green);
            }

            static Game.Scripts.Conditions.IBoardCondition ClamCondition()
            {
                return new TileCondition(tile => tile is ClamBall clam && clam.State == ClamBall.State.OpenTwo);
            }

            tapLogic.TouchMask.ShowMask();
            // The returned sprite is kept in hole for LevelEndSequence, and sortChildren reorders
            // its children after the highlight is added.
            hole = tapLogic.HighlightTiles(GreenTileCondition, 3, highlightTileStep);
            hole.sortChildren();

            Context.TapInputListener.Enabled = false;
            Context.Narrative.ShowRepeated(textID);
            // This wait is on the main board controller, whereas the Closed-clam wait in
            // WaitForClosing uses the caged board.
            TutorialCondition.WaitForCondition(Context.CurrentLevel.CurrentRound.MainBoardController, ClamCondition).Start(tutorial);
        }

        /// <summary>
        /// Resets the narrative each time a cluster is collected while this handler is attached.
        /// The cluster itself is not read.
        /// </summary>
        private void ClusterCollected(Cluster cluster)
        {
            Context.Narrative.Reset();
        }
    }
}
