/*
 * Scripted tutorial that teaches three power-ups in turn, rockets, bombs and disco balls, on a
 * board it prepares itself. StartStep does the work for each Step. The first step sets up tiles, a
 * second character and a portal; highlight steps mark cells and subscribe ClusterCollected to
 * Cluster messages; the Wait steps check a board, game or camera condition and move on only when
 * it holds. ClusterCollected reads the current step and the tapped cluster's size to decide
 * whether to advance. For bombs and disco balls it also removes or collects a fixed cell itself,
 * using its own Clusterizer and FreeBlastTapLogic. Victory clears every hint, unsubscribes and
 * calls FinishStep after four seconds.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Online;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Game.Utils;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Tutorials.ALT
{
    // PowerupTutorialALT
    public sealed class PowerupTutorialALT : TutorialBase<PowerupTutorialALT.Step>
    {
        #region Inner Types

        /// <summary>
        /// Three blocks follow one pattern, one block per power-up: highlight balls to match, wait
        /// until the power-up appears on the grid, then point the finger at it. A stage-transition
        /// wait sits between the blocks.
        /// </summary>
        public enum Step
        {
            WaitForLevelStart,
            WaitForStageTransition,
            ShowHUD,
            
            ShowTapOnRocketBalls,
            WaitForRocketCreation,
            ShowTapOnRocket,

            WaitForStageTransition2,
            ShowTapOnBombBalls,
            WaitForBombCreation,
            ShowTapOnBomb,

            WaitForStageTransition3,
            ShowTapOnDiscoBalls,
            WaitForDiscoBallCreation,
            ShowTapOnDiscoBall,

            FreePlay,
            WaitForCameraAnimation,
            Victory,
            Finished
        }
        #endregion

        // Fields
        private Game.Characters.CharacterManager characterManager;
        /// <summary>
        /// This clusterizer and tapLogic both wrap GridManager's grid; ClusterCollected uses them
        /// to remove a single cell, re-cluster and apply gravity.
        /// </summary>
        private Clusterizer clusterizer;
        private Game.Scripts.TapLogic.FreeBlastTapLogic tapLogic;
        /// <summary>
        /// Filled by PlaySpawnPortal's out parameter and then added to the dynamic tiles container.
        /// </summary>
        private Sprite hole;

        // Properties
        public override string ID { get; } = Tutorials.ID.PowerupTutorialALT;

        // Constructor
        public PowerupTutorialALT()
        {
            // GridManager.Instance, the game scene and the game screen singletons are read here,
            // so they must exist before the tutorial is constructed.
            clusterizer = new Clusterizer(GridManager.Instance.Grid);
            tapLogic = new FreeBlastTapLogic(GridManager.Instance.Grid, clusterizer);
            characterManager = new Game.Characters.CharacterManager(Game.Scenes.GameScene.Instance, Game.Scripts.UI.GameScreen.Instance.StarAnimator);
        }

        // Methods
        public override void OnAppFocusLost()
        {
        }

        protected override void StartStep(Step step)
        {
            switch (step)
            {
                case Step.WaitForLevelStart:
                    // The vials stay hidden until ShowHUD shows them again.
                    GameScreen.Instance.HidePlayerVials();
                    CameraController.Instance.CameraEngine.ForceParameterValue(Game.Camera.CameraParameter.Yunset, 0);

                    // Kat is placed at a fixed position, not mirrored and collideable, next to the
                    // base class's character; characterManager keeps her for the emote at Victory.
                    characterManager.CreateCharacter(Game.Characters.TGCharacterList.Kat, AccessoryCatalog.Id.Night_Sword1, AccessoryCatalog.Id.Main_Cloth3, new Vector2(-300f, -740f), new Vector2(0f, 1000f), mirrored: false, collideable: true);

                    // Ten blue static tiles go to fixed coordinates; every other empty cell is
                    // filled in the loop below.
                    staticTileGrid.SetTile(Color.Blue, 3, 0);
                    staticTileGrid.SetTile(Color.Blue, 2, 2);
                    staticTileGrid.SetTile(Color.Blue, 3, 2);
                    staticTileGrid.SetTile(Color.Blue, 1, 4);
                    staticTileGrid.SetTile(Color.Blue, 2, 4);
                    staticTileGrid.SetTile(Color.Blue, 3, 4);
                    staticTileGrid.SetTile(Color.Blue, 4, 4);
                    staticTileGrid.SetTile(Color.Blue, 3, 5);
                    staticTileGrid.SetTile(Color.Blue, 3, 6);
                    staticTileGrid.SetTile(Color.Blue, 3, 8);

                    // Set the rest of the board with random color dynamic tiles
                    foreach (Tile tile in GridManager.Instance.DynamicTileGrid.Board.Where(tile => tile.Color == Color.NONE))
                    {
                        DynamicTile dynamicTile;

                        do
                        {
                            dynamicTile = GridManager.Instance.DynamicTileGrid.CreateNew(Color.RANDOM);
                        }
                        while (GridManager.Instance.DynamicTileGrid.FindAllGroups(dynamicTile).Count > 1);

                        GridManager.Instance.DynamicTileGrid.SetTile(dynamicTile, tile.Row, tile.Column);
                    }

                    // The portal is placed at static tile (1,3), offset by 7 on each axis.
                    Tile portalTile = staticTileGrid.GetTile(1, 3);
                    TutorialAnimations.Instance.PlaySpawnPortal(GameScene.Instance.DynamicTilesContainer, new Point2(portalTile.X + 7f, portalTile.Y + 7f), new Point2(0.3f, 0.3f), 0.7f, out hole, false);
                    GameScene.Instance.DynamicTilesContainer.Add(hole);

                    // All gem placers are removed. When there are several rocket placers, only the
                    // one at index 1 is removed: with 2 one remains, with 3 two remain. Every
                    // remaining rocket placer then gains one power-up strength.
                    GridManager.Instance.Grid.FindAll(tile => tile.Backer != null && tile.Backer.BackerType == BackerType.GEMPLACER).ForEach(tile => tile.RemoveBacker());
                    if(GridManager.Instance.Grid.FindAll(tile => tile.Backer != null && tile.Backer.BackerType == BackerType.ROCKETPLACER).Count > 1)
                    {
                        GridManager.Instance.Grid.FindAll(tile => tile.Backer != null && tile.Backer.BackerType == BackerType.ROCKETPLACER)[1].RemoveBacker();
                    }
                    GridManager.Instance.Grid.FindAll(tile => tile.Backer != null && tile.Backer.BackerType == BackerType.ROCKETPLACER).ForEach(tile => tile.PowerUpStrength++);

                    // Bomb generators on the dynamic board are removed, and each bomb
                    // explosion-radius generator gains one strength.
                    GridManager.Instance.DynamicTileGrid.Board.FindAll(tile => tile.Backer != null && tile.Backer.BackerType == BackerType.BOMBGENERATOR).ForEach(tile => tile.RemoveBacker());
                    GridManager.Instance.DynamicTileGrid.Board.FindAll(tile => tile.Backer != null && tile.Backer.BackerType == BackerType.BOMBGENERATOREXPLOSIONRADIUS).ForEach(tile => tile.PowerUpStrength++);

                    if (MainStateMachine.Instance.StateAlt == MainStateMachine.AltState.PreVictoryDefeat)
                    {
                        CorrectSequence();
                    }
                    else
                    {
                        FinishStep();
                    }
                    break;
                case Step.WaitForStageTransition:
                    // Outside a pause this moves on to ShowHUD. During a pause this call does
                    // nothing.
                    if (GameStateMachine.Instance.State != GameStateMachine.States.Pause)
                    {
                        Sequence(Step.ShowHUD);
                    }
                    break;
                case Step.ShowHUD:
                    GameScreen.Instance.ShowPlayerVials();

                    // Both grids commit their pending updates here; the dynamic grid commits
                    // without notification.
                    staticTileGrid.CommitUpdates();
                    GridManager.Instance.DynamicTileGrid.CommitUpdatesWithoutNotify();
                    Sequence(Step.ShowTapOnRocketBalls);
                    break;
                case Step.ShowTapOnRocketBalls:
                    // Each of the three highlights calls ShowTapOnBalls with the same text when
                    // its show animation completes, so that method runs once per highlight; it
                    // acts only while the state is Ongoing.
                    HighlightDynamicTile(new Point2(1, 1), enableNotice: true, onShowAnimComplete: () => { ShowTapOnBalls("tutorial_powerups_rocket"); }, zoomAnims: false, highlightBorderColor: 0xD7CB44, highlightColor: 0xB2A10F);
                    HighlightDynamicTile(new Point2(7, 5), enableNotice: true, onShowAnimComplete: () => { ShowTapOnBalls("tutorial_powerups_rocket"); }, zoomAnims: false, highlightBorderColor: 0xD7CB44, highlightColor: 0xB2A10F);
                    HighlightDynamicTile(new Point2(5, 7), enableNotice: true, onShowAnimComplete: () => { ShowTapOnBalls("tutorial_powerups_rocket"); }, zoomAnims: false, highlightBorderColor: 0xD7CB44, highlightColor: 0xB2A10F);

                    // The subscription is keyed by this step; ClusterCollected ignores clusters
                    // unless the current step is one it handles.
                    MessageManager.Instance.Subscribe<Cluster>(Step.ShowTapOnRocketBalls, ClusterCollected);
                    break;
                case Step.WaitForRocketCreation:
                    // Advances only once at least one Rocket_LR backer is on the grid; otherwise
                    // the step stays as it is.
                    if (GridManager.Instance.Grid.FindAll(tile => tile.HasBacker && tile.Backer.BackerType == BackerType.Rocket_LR).Count > 0)
                    {
                        FinishStep();
                        Sequence(Step.ShowTapOnRocket);
                    }
                    break;
                case Step.ShowTapOnRocket:
                    // The rocket is expected at static tile (5,6). The finger points 40 units
                    // below its centre and is shown again after 0.1 s.
                    Tile rocketTile = staticTileGrid.GetTile(5, 6);
                    Point2 rocketCenter = new Point2(rocketTile.CenterX, rocketTile.CenterY);
                    ShowFingerAnimation(rocketCenter.x, rocketCenter.y + 40f);
                    Utils.DoActionDelayed(0.1f, () => ShowFingerAnimation(rocketCenter.x, rocketCenter.y + 40f));

                    MessageManager.Instance.Subscribe<Cluster>(Step.ShowTapOnRocket, ClusterCollected);
                    break;
                case Step.WaitForStageTransition2:
                    // When rockets start expolding in background, grid stops updating for a second and the hand remains visible
                    if (State == MainStateMachine.State.BoardUpdating)
                    {
                        HideFingerAnimation();
                        FinishStep();
                        Sequence(Step.ShowTapOnBombBalls);
                    }
                    break;
                case Step.ShowTapOnBombBalls:
                    // Bomb balls are highlighted at cell (5,5), the same cell that
                    // ClusterCollected later removes or collects.
                    HighlightDynamicTile(new Point2(5, 5), enableNotice: true, onShowAnimComplete: () => { ShowTapOnBalls("tutorial_powerups_bomb"); });
                    MessageManager.Instance.Subscribe<Cluster>(Step.ShowTapOnBombBalls, ClusterCollected);
                    break;
                case Step.WaitForBombCreation:
                    // The step finishes once any Bomb backer exists; with none it keeps waiting.
                    if (GridManager.Instance.Grid.FindAll(tile => tile.HasBacker && tile.Backer.BackerType == BackerType.Bomb).Count > 0)
                    {
                        FinishStep();
                    }
                    break;
                case Step.ShowTapOnBomb:
                    // The notice that ShowTapOnBombBalls set at (5,5) is hidden before the finger
                    // points at the bomb on static tile (3,6).
                    HideBloomEnhancedNoticeDynamicTile(new Point2(5, 5));

                    Tile bombTile = staticTileGrid.GetTile(3, 6);
                    Point2 bombCenter = new Point2(bombTile.CenterX, bombTile.CenterY);
                    ShowFingerAnimation(bombCenter.x, bombCenter.y + 40f);
                    Utils.DoActionDelayed(0.1f, () => ShowFingerAnimation(bombCenter.x, bombCenter.y + 40f));

                    MessageManager.Instance.Subscribe<Cluster>(Step.ShowTapOnBomb, ClusterCollected);
                    break;
                case Step.WaitForStageTransition3:
                    // When bombs start expolding in background, grid stops updating for a second and the hand remains visible
                    if (State == MainStateMachine.State.BoardUpdating)
                    {
                        HideFingerAnimation();
                        FinishStep();
                        Sequence(Step.ShowTapOnDiscoBalls);
                    }
                    break;
                case Step.ShowTapOnDiscoBalls:
                    // Disco balls are highlighted at cell (3,2), the cell ClusterCollected handles
                    // for this step.
                    HighlightDynamicTile(new Point2(3, 2), enableNotice: true, onShowAnimComplete: () => { ShowTapOnBalls("tutorial_powerups_disco"); });
                    MessageManager.Instance.Subscribe<Cluster>(Step.ShowTapOnDiscoBalls, ClusterCollected);
                    break;
                case Step.WaitForDiscoBallCreation:
                    if (GridManager.Instance.Grid.FindAll(tile => tile.HasBacker && tile.Backer.BackerType == BackerType.Disco_Ball).Count > 0)
                    {
                        FinishStep();
                    }
                    break;
                case Step.ShowTapOnDiscoBall:
                    // The notice at (3,2) is hidden before the finger points at the disco ball
                    // expected on static tile (1,1).
                    HideBloomEnhancedNoticeDynamicTile(new Point2(3, 2));

                    Tile discoTile = staticTileGrid.GetTile(1, 1);
                    Point2 discoCenter = new Point2(discoTile.CenterX, discoTile.CenterY);
                    ShowFingerAnimation(discoCenter.x, discoCenter.y + 40f);
                    Utils.DoActionDelayed(0.1f, () => ShowFingerAnimation(discoCenter.x, discoCenter.y + 40f));

                    MessageManager.Instance.Subscribe<Cluster>(Step.ShowTapOnDiscoBall, ClusterCollected);
                    break;
                case Step.FreePlay:
                    // Free play only makes the grid interactable; no Cluster subscription is made
                    // here.
                    staticTileGrid.SetInteractable(true);
                    break;
                case Step.WaitForCameraAnimation:
                    // Moves to Victory only once the camera engine reports no active modes.
                    if (CameraController.Instance.CameraEngine.ActiveModes == 0)
                    {
                        Sequence(Step.Victory);
                    }
                    break;
                case Step.Victory:
                    // Hides every hint, the tap text, the finger and the highlights at the four
                    // cells used earlier, then stops listening for Cluster messages.
                    HideTapOnBalls();
                    HideFingerAnimation();

                    // Remove highlights
                    HideDynamicTile(new Point2(1, 1));
                    HideDynamicTile(new Point2(7, 5));
                    HideDynamicTile(new Point2(5, 7));
                    HideDynamicTile(new Point2(3, 2));

                    MessageManager.Instance.Unsubscribe<Cluster>(ClusterCollected);

                    // Both characters show the same emote, then Kat's subtitle appears.
                    character.Emote(Emote.Impressed, tapCharacter: false);
                    characterManager.Character.Emote(Emote.Impressed, tapCharacter: false);
                    GameScreen.Instance.ShowSubtitleAndCharacter("tutorial_powerups_end", Game.Characters.TGCharacterList.Kat);

                    // FinishStep is delayed four seconds, leaving the subtitle on screen for that
                    // time.
                    Utils.DoActionDelayed(4f, FinishStep);
                    break;
                case Step.Finished:
                    OnFinished(this);
                    break;
                default:
                    break;
            }
        }

        protected override void EndStep(Step step)
        {
        }

        #region Messages

        /// <summary>
        /// Dispatches on the current step; clusters that arrive during any other step are ignored.
        /// </summary>
        private void ClusterCollected(Cluster cluster)
        {
            if (IsCurrentStep(Step.ShowTapOnRocketBalls))
            {
                // Only clusters of four or more tiles count. A 3-tile match leaves the highlights
                // and the step unchanged, while a 4-tile match clears them and waits for the
                // rocket.
                if (cluster.Count > 3)
                {
                    HideDynamicTile(new Point2(1, 1));
                    HideDynamicTile(new Point2(7, 5));
                    HideDynamicTile(new Point2(5, 7));
                    HideTapOnBalls();
                    Sequence(Step.WaitForRocketCreation);
                }
            }
            else if (IsCurrentStep(Step.ShowTapOnRocket))
            {
                // Any cluster at this step counts as tapping the rocket; unsubscribing stops
                // further messages until a later step subscribes again.
                Sequence(Step.WaitForStageTransition2);
                MessageManager.Instance.Unsubscribe<Cluster>(ClusterCollected);
            }
            else if (IsCurrentStep(Step.ShowTapOnBombBalls))
            {
                Cluster bombCluster;
                // The cluster's size decides. With 4 or more tiles, the step moves to
                // WaitForBombCreation, then the single static tile (5,5) in the tapped color is
                // removed through tapLogic, re-clustered and given gravity. With 2 or 3 tiles,
                // only that tile is collected. Smaller clusters do nothing.
                if (cluster.Count > 3)
                {
                    bombCluster = new Cluster(cluster.Color, new List<Tile>() { staticTileGrid.GetTile(5, 5) });
                    HideBloomEnhancedNoticeDynamicTile(new Point2(5, 5));
                    HideTapOnBalls();
                    Sequence(Step.WaitForBombCreation);

                    tapLogic.RemoveCluster(bombCluster);
                    clusterizer.UpdateClusters();
                    tapLogic.UpdateGravityAfterTapWithoutPowerup();
                }
                else if (cluster.Count > 1)
                {
                    bombCluster = new Cluster(cluster.Color, new List<Tile>() { staticTileGrid.GetTile(5, 5) });
                    CollectTileGroup(bombCluster);
                }
            }
            else if (IsCurrentStep(Step.ShowTapOnBomb))
            {
                // The tap is replayed as a user event on static tile (3,6), whatever cluster
                // arrived.
                tutorialLogic.ProcessUserEvent(new Point2(3, 6), staticTileGrid.GetTile(3, 6));
                HideFingerAnimation();
                Sequence(Step.WaitForStageTransition3);
            }
            else if (IsCurrentStep(Step.ShowTapOnDiscoBalls))
            {
                Cluster discoCluster;
                if (cluster.Count > 3)
                {
                    // Same rule as the bomb step, applied to static tile (3,2): 4 or more tiles
                    // removes it and waits for the disco ball, while 2 or 3 collects it.
                    discoCluster = new Cluster(cluster.Color, new List<Tile>() { staticTileGrid.GetTile(3, 2) });
                    HideBloomEnhancedNoticeDynamicTile(new Point2(3, 2));
                    HideTapOnBalls();
                    Sequence(Step.WaitForDiscoBallCreation);

                    tapLogic.RemoveCluster(discoCluster);
                    clusterizer.UpdateClusters();
                    tapLogic.UpdateGravityAfterTapWithoutPowerup();
                }
                else if (cluster.Count > 1)
                {
                    discoCluster = new Cluster(cluster.Color, new List<Tile>() { staticTileGrid.GetTile(3, 2) });
                    CollectTileGroup(discoCluster);
                }
            }
            else if (IsCurrentStep(Step.ShowTapOnDiscoBall))
            {
                // The tap goes to static tile (1,1); after that the board is handed over to free
                // play.
                tutorialLogic.ProcessUserEvent(new Point2(1, 1), staticTileGrid.GetTile(1, 1));
                HideFingerAnimation();
                Sequence(Step.FreePlay);
            }
        }

        #endregion

        #region Appearance

        private void ShowTapOnBalls(string textID)
        {
            // Does nothing unless the tutorial is Ongoing. Through onDialogEnded, the tap-on-balls
            // text waits for the dialog to end. Once that text is shown, both characters are
            // directed to the power-ups area position offset by +50 on x and -50 on y.
            if (state == State.Ongoing)
            {
                PlaySoftTutorialAnimation(textID, changeProtagonist: true);
                onDialogEnded = () =>
                {
                    GameScreen.Instance.ShowTapOnBalls(onTextDisplayed: () =>
                    {
                        if (character != null)
                        {
                            Vector2 cosPoint = GameScreen.Instance.PowerUpsAreaPosition;
                            character.DirectionTutorialBallToPowerup(cosPoint.x + 50f, cosPoint.y - 50f);
                            // Only character is checked for null above; the second character is
                            // guarded by the null-conditional call.
                            characterManager.Character?.DirectionTutorialBallToPowerup(cosPoint.x + 50f, cosPoint.y - 50f);
                        }
                    });
                };
            }
        }

        private void ShowTapOnPowerUps(string textID)
        {
            PlaySoftTutorialAnimation(textID);
            // Lines spawn on the power-up vial and on the names of four power-ups, indexed by
            // PowerUpType, before TapOnBallsEnded is published.
            TutorialAnimations.Instance.PlaySpawnLine(GameScreen.Instance.PowerUpsAreaVial, 0.35f, null);
            TutorialAnimations.Instance.PlaySpawnLine(GameScreen.Instance.PowerUpNames[(int)GameScreen.PowerUpType.Rocket], 0.35f, null);
            TutorialAnimations.Instance.PlaySpawnLine(GameScreen.Instance.PowerUpNames[(int)GameScreen.PowerUpType.Bomb], 0.35f, null);
            TutorialAnimations.Instance.PlaySpawnLine(GameScreen.Instance.PowerUpNames[(int)GameScreen.PowerUpType.Disco], 0.35f, null);
            TutorialAnimations.Instance.PlaySpawnLine(GameScreen.Instance.PowerUpNames[(int)GameScreen.PowerUpType.Light], 0.35f, null);

            MessageManager.Instance.Publish<TapOnBallsEnded>();
        }

        private void ShowTapOnBallsEnded()
        {
            // Publishes TapOnBallsEnded only while the tutorial is Ongoing.
            if (state == State.Ongoing)
            {
                MessageManager.Instance.Publish<TapOnBallsEnded>();
            }
        }

        #endregion
    }
}
