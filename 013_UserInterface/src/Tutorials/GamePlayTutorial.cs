/*
 * Scripts the first gameplay lesson. It waits for the level to load and start and for the
 * UI-to-gameplay transition, then shows a speech bubble and waits for a tap. A guided first tap on
 * the board follows, then a second message, free play, and the camera and victory steps. Two
 * cluster handlers are attached to the main board controller in turn; each removes itself after
 * its first cluster and cancels the tap logic. Revert resets the mask and camera scale and removes
 * the character-change handler; it runs when the app loses focus and when the tutorial is skipped.
 */
using Game.Characters;
using Game.Components;
using Game.DataTables;
using Game.Scripts;
using Game.Scripts.Conditions;
using Game.Utils.Transitioning;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Screens;
using Game.Scripts.TapLogic;
using Game.Utils;

namespace UserInterface.Tutorials
{
    using System.Collections;
    using Game.Scripts.Stages;
    using Game.Tutorials;
    using Ixtarex.Engine.UI.Flash.Display;

    public sealed class GamePlayTutorial : TutorialBase<GamePlayTutorial.Step>
    {
        public enum Step
        {
            EnterMainMenu,
            WaitForLevelLoad,

            WaitForLevelStart,

            WaitForStageTransition,

            ShowMessage,
            ShowHUD,
            ShowTapOnBalls,
            ShowAfterTapMessage,


            FreePlay,
            LevelEndSequence,

            WaitForCameraAnimation,
            Victory,

            Finished,
        }

        public override string ID => "GamePlayTutorial";

        private const bool enableMickeyWelcomeStep = true;

        /// <summary>
        /// Size of the first collected cluster, stored by FirstClusterCollected.
        /// </summary>
        private int firstTapBallCount;
        private readonly TutorialABTestVersion abTestVersion;
        private CharacterManager characterManager;
        private CharacterData character;
        private BoardEdgeFade boardEdgeFade;
        private ClippingInfo originalClipping;
        private StagedCamera stagedCamera;
        private FreeBlastTapLogic tapLogic;
        private MainMenu mainMenu;
        private Rewarding rewarding;
        private TapHint tapHint;
        private Sprite hole;

        /// <summary>
        /// Logs its creation, stores the test version, and sets the three inherited position flags
        /// to true.
        /// </summary>
        public GamePlayTutorial(TutorialABTestVersion abTestVersion) : base()
        {
            Log.Info(nameof(GamePlayTutorial));
            this.abTestVersion = abTestVersion;
            isMickeyCooAssumingPosition = true;
            isMickeyCooAssumingPositionEnabled = true;
            isMickeyCooEnabled = true;
        }

        public override void OnAppFocusLost()
        {
            Revert();
        }

        protected override void StartStep(Step step)
        {
            switch (step)
            {
                case Step.EnterMainMenu:
                    // Once the level's outro load starts or the main menu is entered, this chains
                    // the camera's finished pan with a 2-second realtime delay passed through
                    // Not(). It is started on this instance.
                    TutorialCondition.Any(
                        TutorialCondition.WaitForEvent(Context.CurrentLevel.EventSystem, Level.Event.LoadOutroStart),
                        TutorialCondition.WaitForEvent(Context.EventSystem, Events.EnterMainMenu)
                    ).Then(
                        TutorialCondition.WaitForEvent(Context.CurrentLevel.CurrentRound.CameraController.EventSystem, CameraController.Event.FinishedPan),
                        TutorialCondition.WaitForDelayRealtime(this, seconds: 2f).Not()
                    ).Start(this);
                    break;

                case Step.WaitForLevelLoad:
                    // Waits for LoadOutroStart, then continues through NextStep.
                    TutorialCondition
                        .WaitForEvent(Context.CurrentLevel.EventSystem, Level.Event.LoadOutroStart)
                        .Then(
                            tutorial: tutorial,
                            step: tutorial.NextStep)
                        .Start(tutorial);
                    break;

                case Step.WaitForLevelStart:
                    TutorialCondition
                        .WaitForEvent(Context.CurrentLevel.EventSystem, Level.Event.LoadComplete)
                        .Then(
                            tutorial: tutorial,
                            step: Step.WaitForStageTransition)
                        .Start(tutorial);
                    break;

                case Step.WaitForStageTransition:
                    {
                        // Creates the board manager's queued tiles before waiting for the
                        // transition on the global event system. The step then continues through
                        // NextStep, with WaitForCameraAnimation as the Jump target.
                        Context.BoardManager.CreateMyQueuedTiles();

                        TutorialCondition
                            .WaitForEvent(Context.GlobalEventSystem, "ui-to-gameplay-transition")
                            .Then(
                                tutorial: tutorial,
                                step: tutorial.NextStep)
                            .Jump(tutorial, Step.WaitForCameraAnimation)
                            .Start(tutorial);
                        break;
                    }
                case Step.ShowMessage:
                    // Tap logic stays off and the mask stays shown until ShowAfterTapMessage
                    // re-enables tap logic.
                    tapLogic.Enabled = false;
                    tapLogic.TouchMask.ShowMask();
                    Context.NarrativeSpeechBubble.ShowText("Tutorial_Mickey_2");
                    TutorialCondition
                        .WaitForEvent(Context.NarrativeSpeechBubble.EventSystem, Screen.Event.StartAppearing)
                        .Then(
                            tutorial: tutorial,
                            step: Step.ShowHUD)
                        .Jump(tutorial, Step.WaitForCameraAnimation)
                        .Start(tutorial);
                    break;

                case Step.ShowHUD:
                    // Any tap on the tap listener moves on from the HUD step.
                    TutorialCondition
                        .WaitForEvent(Context.TapInputListener.EventSystem, TapInputListener.Event.Tap)
                        .Then(
                            tutorial: tutorial,
                            step: tutorial.NextStep)
                        .Start(tutorial);
                    break;

                case Step.ShowTapOnBalls:
                    // Without this, the tutorial slows down often.
                    // Since we canceled the second tile level transition with a TileCollectionCondition,
                    // we need to collect the second tile level without tap to collect the conditions.
                    Context.CurrentLevel.CurrentRound.InCage[0][0][1].Collect();
                    // The cell is cleared right after its tile is collected, so the board no
                    // longer holds it.
                    Context.CurrentLevel.CurrentRound.InCage[0][0][1] = null;

                    tapLogic.TouchMask.ShowMask();
                    // Subscribed before the tile is requested, so the first collected cluster's
                    // size is recorded.
                    Context.CurrentLevel.CurrentRound.MainBoardController.EventSystem.On<Cluster>(ClusterCollector.Event.ClusterCollected, FirstClusterCollected);
                    // Asks for the tile at [0][1][0]; SecondClusterCollected later clears this
                    // same cell.
                    tapLogic.AskForTile(Context.CurrentLevel.CurrentRound.InCage[0][1][0]);
                    TutorialCondition.WaitForEvent(Context.CurrentLevel.CurrentRound.MainBoardController.EventSystem, ClusterCollector.Event.ClusterCollected).Start(tutorial);
                    boardEdgeFade.AddFadeableBoard(Context.CurrentLevel.CurrentRound.InCage[0].Index, Context.CurrentLevel.CurrentRound.InCage[0]);
                    // Highlights tiles matching red on the level of the tile at [0][0][0], passing
                    // 6. The sprite is kept so FreePlay can remove it.
                    hole = tapLogic.HighlightTiles(new TileColorOnLevelCondition(Context.CurrentLevel.CurrentRound.InCage[0][0][0], TileColor.Red), 6);
                    break;

                case Step.ShowAfterTapMessage:
                    Context.NarrativeSpeechBubble.ShowText("Tutorial_Mickey_3");
                    tapLogic.Enabled = true;

                    // Second handler, for the next cluster collected once tap logic is enabled
                    // again.
                    Context.CurrentLevel.CurrentRound.MainBoardController.EventSystem.On<Cluster>(ClusterCollector.Event.ClusterCollected, SecondClusterCollected);

                    // Jumps to WaitForCameraAnimation when the board's stage transition ends.
                    TutorialCondition.WaitForEvent(Context.CurrentLevel.CurrentRound.MainBoardController.EventSystem, BoardController.Event.StageTransitionEnded).Jump(tutorial, Step.WaitForCameraAnimation).Start(tutorial);
                    break;

                case Step.FreePlay:
                    // Removes the highlight from its parent if both exist, then gives control back
                    // to the player.
                    hole?.parent?.RemoveChild(hole);
                    tapLogic.Enabled = true;
                    tapLogic.TouchMask.HideMask();
                    break;
                case Step.LevelEndSequence:
                    TutorialCondition.WaitForEvent(Context.CurrentLevel.EventSystem, Level.Event.LoadOutroStart).Start(tutorial);
                    break;

                case Step.WaitForCameraAnimation:
                    // Without a staged camera, the photo wall and the shape-and-color bar are
                    // enabled right away and no wait is armed.
                    if (stagedCamera == null)
                    {
                        Context.MainMenu.PhotoWall.Enabled = true;
                        mainMenu.ShapeAndColorBar.Enabled = true;
                        break;
                    }

                    // Continues through NextStep once the staged camera targets its current stage.
                    TutorialCondition
                        .WaitForEvent(stagedCamera.EventSystem, StagedCamera.Event.Target, args => args.Stage == StagedCamera.Stage.CurrentStage)
                        .Then(
                            tutorial: tutorial,
                            step: tutorial.NextStep)
                        .Start(tutorial);

                    break;

                case Step.Victory:
                    break;
                case Step.Finished:
                    // Finished enables the same two menu controls as the camera step's null
                    // branch.
                    Context.MainMenu.PhotoWall.Enabled = true;

                    mainMenu.ShapeAndColorBar.Enabled = true;
                    break;
                default:
                    break;
            }
        }

        protected override void EndStep(Step step)
        {
            // No step has end work; every listed case only breaks.
            switch (step)
            {
                case Step.ShowHUD:
                    {
                        break;
                    }
                case Step.WaitForStageTransition:
                    {
                        break;
                    }
                case Step.ShowTapOnBalls:
                    {
                        break;
                    }
                case Step.ShowAfterTapMessage:
                    {
                        break;
                    }
                case Step.WaitForCameraAnimation:
                    {
                        break;
                    }
                case Step.Victory:
                    {
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Stores the cluster size and hides the bubble. It then unsubscribes itself so only the
        /// first cluster counts, and cancels the tap logic.
        /// </summary>
        private void FirstClusterCollected(Cluster cluster)
        {
            firstTapBallCount = cluster.Count;
            Context.NarrativeSpeechBubble.Hide();
            Context.CurrentLevel.CurrentRound.MainBoardController.EventSystem.RemoveOn<Cluster>(ClusterCollector.Event.ClusterCollected, FirstClusterCollected);
            tapLogic.Cancel();
        }

        /// <summary>
        /// Like FirstClusterCollected, but instead of storing a count it clears the [0][1][0] cell
        /// that ShowTapOnBalls asked for.
        /// </summary>
        private void SecondClusterCollected(Cluster cluster)
        {
            Context.NarrativeSpeechBubble.Hide();
            Context.CurrentLevel.CurrentRound.MainBoardController.EventSystem.RemoveOn<Cluster>(ClusterCollector.Event.ClusterCollected, SecondClusterCollected);
            Context.CurrentLevel.CurrentRound.InCage[0][1][0] = null;
            tapLogic.Cancel();
        }

        /// <summary>
        /// Hides the narrative and reverts the camera and mask before the base skip runs.
        /// </summary>
        protected override void SkipTutorial()
        {
            Context.Narrative.Hide();
            Revert();
            base.SkipTutorial();
        }

        /// <summary>
        /// Enables the main menu's photo wall; the state argument is ignored.
        /// </summary>
        private void EnablePhotoWall(object state)
        {
            mainMenu.PhotoWall.Enabled = true;
        }
        /// <summary>
        /// Coroutine: it starts the transition, then each frame while GetValue returns non-null it
        /// keeps the mask block at scaleY 1 and copies the transition's y value into the camera's
        /// scaleY.
        /// </summary>
        private IEnumerator AnimateMaskScale(Game.Utils.Transitioning.LinearVector3Transitioning transitioning)
        {
            transitioning.Start();
            while(null != (transitioning.GetValue()))
            {
                world_hud.myChild.maskBlock.scaleY = 1f;
                stagedCamera.camera.scaleY = transitioning.value.y;
                yield return null;
            }
        }
        /// <summary>
        /// When stagedCamera is set, originalClipping bottom restores scaleY and top restores
        /// y.
        /// </summary>
        void Revert() {
            world_hud.myChild.maskBlock.scaleY = 1f;
            // The character-change handler is removed in every case.
            characterManager.EventSystem.RemoveOn<Character>(CharacterManager.Event.CharacterChanged, OnCharacterChanged);
            if (stagedCamera != null)
            {
                stagedCamera.camera.scaleY = originalClipping.bottom;
                stagedCamera.camera.y = originalClipping.top;
            }
        }
        /// <summary>
        /// Picks a random quest from the new character, makes it expire with the game round, and
        /// adds one counter per color goal. For example, 3 color goals add 3 counters and 0 goals
        /// add none.
        /// </summary>
        void OnCharacterChanged(Character character) {
            var quest = character.GetRandomQuest();
            int questCount = Context.CurrentLevel.CurrentRound.GoalController.ColorGoals.Count;
            quest.SetExpirationType(QuestData.Expire.Gameround);
            for (int i = 0; i < questCount; i++)
            {
                quest.AddCounter();
            }

        }
    }
}
