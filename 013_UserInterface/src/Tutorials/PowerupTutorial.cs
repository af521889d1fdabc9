/*
 * Runs an in-level powerup tutorial as a chain of steps. StartStep hooks the event that ends each
 * step, and EndStep unhooks it or restores what the step changed. It waits for the level to finish
 * booting, then points at the HUD energy button until energy is collected. Next it swaps a
 * FreeBlastTapLogic, built from the first character that has a StaticSpecial effect, into the
 * clusterizer and waits for yellow clusters and a powerup to appear. After that it hands tapping
 * to the powerup creator's logic for free play. ShowTapOnBalls stores characterManager and
 * clusterizer, and ShowTapOnPowerUp, FreePlay and Finished then use them, so that step has to run
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using Game;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;

namespace UserInterface.Tutorials
{
    public sealed class PowerupTutorial : TutorialBase<PowerupTutorial.Step>
    {
        public enum Step
        {
            WaitForLevelStart,
            WaitForStageTransition,
            ShowHUD,
            ShowTapOnBalls,
            WaitForPowerUpCreation,
            ShowTapOnPowerUp,
            ShowAfterTapMessage,
            FreePlay,
            WaitForCameraAnimation,
            Victory,
            Finished
        }

        private readonly Game.Tutorials.TutorialABTestVersion abTestVersion;
        private Game.Characters.CharacterManager characterManager;
        private Clusterizer clusterizer;
        private Game.Scripts.TapLogic.FreeBlastTapLogic tapLogic;
        private Sprite hole;
        /// <summary>
        /// Guards the anonymous onEnergyCollected handler, which is never detached. Once this is
        /// false, later energy events return without calling Advance.
        /// </summary>
        private bool waitingForEnergy;

        public override string ID
        {
            get { return "PowerupTutorial"; }
        }

        public PowerupTutorial(Game.Tutorials.TutorialABTestVersion abTestVersion)
        {
            this.abTestVersion = abTestVersion;
        }

        public override void OnAppFocusLost()
        {
            // override to avoid quitting from living the Game Scene.
        }

        protected override void StartStep(Step step)
        {
            switch (step)
            {
                // Both waiting steps share this logic. They advance at once when there is no
                // current level or it is no longer booting, and otherwise on its OnBootFinished event.
                case Step.WaitForLevelStart:
                case Step.WaitForStageTransition:
                    if (Level.current == null || !Level.current.isBooting)
                        Advance();
                    else
                        Level.current.OnBootFinished += delegate { Advance(); };
                    break;

                case Step.ShowHUD:
                {
                    // The arrow stays on the energy info button until EndStep for ShowHUD calls
                    // HideArrow.
                    ShowArrowOnButtonHitZoneForever("btnHudECInfo");
                    waitingForEnergy = true;
                    // The flag is cleared before Advance, so a second energy event in the same
                    // frame cannot advance twice.
                    gameplay.onEnergyCollected += delegate
                    {
                        if (!waitingForEnergy)
                            return;
                        waitingForEnergy = false;
                        Advance();
                    };
                    break;
                }

                case Step.ShowTapOnBalls:
                {
                    PermanentlyDisableButtons();

                    characterManager = gameplay.characterManager;
                    var characters = characterManager.characters;
                    // Precondition: at least one character carries a StaticSpecial effect. With
                    // none, characterGroup is null and reading Data throws.
                    var characterGroup = characters.FirstOrDefault(characterGameplay => characterGameplay.Data.GetEffectOfType<StaticSpecial>() != null);
                    var data = characterGroup.Data;
                    // The special's tapCircleRadius is passed to the constructor and again to
                    // Reset, so the logic starts from a reset state at that radius.
                    tapLogic = new Game.Scripts.TapLogic.FreeBlastTapLogic(data.GetEffectOfType<StaticSpecial>().tapCircleRadius);
                    tapLogic.tileScheme = level.tileScheme;
                    tapLogic.MinGrabCount = 3;
                    tapLogic.Reset(data.GetEffectOfType<StaticSpecial>().tapCircleRadius);
                    // The powerup creator is pointed at the tutorial character for this step.
                    // EndStep puts the player's selected group back.
                    level.newPowerupCreator.currentCharacter = characterGroup;
                    // If the gameplay's clusterizer is not a Clusterizer, the step reports and
                    // returns without installing tapLogic or subscribing ClusterCollected.
                    clusterizer = gameplay.getClusterizer as Clusterizer;
                    if (clusterizer == null)
                    {
                        Tutorial.Report("powerup.invalid.clusterizer");
                        return;
                    }
                    clusterizer.tapLogic = tapLogic;
                    clusterizer.onClusterCollected += ClusterCollected;
                    // Charges the HUD skill stock with the special's skillCharges, tagged with the
                    // "Tutorial" source.
                    gameplay.currentLevel.gameplayGUI.topMenu.skillCharge.SetStock(data.GetEffectOfType<StaticSpecial>().skillCharges, "Tutorial");
                    break;
                }

                case Step.WaitForPowerUpCreation:
                    // Points the camera at the named effect while the step waits for
                    // onPowerUpCreated.
                    TutorialUtils.SetCameraOnTarget("effectBalon1_1");

                    gameplay.onPowerUpCreated += PowerUpCreated;
                    break;

                case Step.ShowTapOnPowerUp:
                {
                    PermanentlyDisableButtons();

                    // The lookup runs 0.1 seconds later. It takes the first selectable
                    // YELLOW_SPECIAL cluster and aims the hand at the tile of that cluster's first
                    // grid ID.
                    Invoke(() =>
                    {
                        // Precondition: such a cluster exists by then. Otherwise cluster is null
                        // and reading gridIDs throws.
                        var cluster = clusterizer.SelectableClusters.FirstOrDefault(c => c.type == ClusterType.YELLOW_SPECIAL);
                        ShowTapOnGameObject(gameplay.GetTileWithGridID(cluster.gridIDs.ToList()[0]).gameObject);
                        // Unlike ClusterCollected, this handler advances on a cluster of any type.
                        clusterizer.onClusterCollected += YellowClusterCollected;
                    }, 0.1f);

                    break;
                }

                case Step.ShowAfterTapMessage:
                {
                    // Hand and messages go away 1.3 seconds after the step starts. The dim is
                    // cleared only in EndStep.
                    TutorialActive = false;
                    Invoke(() =>
                    {
                        PermanentlyHideHand();
                        HideMessages();
                    }, 1.3f);
                    break;
                }

                case Step.FreePlay:
                {
                    foreach (var tile in level.tileScheme.tiles)
                    {
                        // Each tile's destroy offset moves back on z by -2.5 plus a random amount
                        // scaled by 0.3. For example, a random value of 0.5 gives -2.5 + 0.15 =
                        // -2.35.
                        tile.destroyOffset = tile.destroyOffset + new Vector3(0, 0, -2.5f + MathUtils.getRandomFloat() * 0.3f);
                    }

                    // The creator takes the current character's powerup logic. Its collect event
                    // is forwarded to OnCollected with null arguments, and the clusterizer then
                    // routes taps to that logic.
                    level.newPowerupCreator.tapLogic = level.newPowerupCreator.currentCharacter.GetPowerup().GetLogic();
                    level.newPowerupCreator.tapLogic.tileScheme = level.tileScheme;
                    level.newPowerupCreator.tapLogic.OnClusterCollected += (logic, type, gridIds) => level.newPowerupCreator.OnCollected(null, null);
                    clusterizer.tapLogic = level.newPowerupCreator.tapLogic;
                    // Clears the gesture flag so the running gesture is not treated as having
                    // already collected a cluster.
                    clusterizer.wasClusterCollectedThisGesture = false;
                    break;
                }

                case Step.Victory:
                {
                    // Reward that ends the level once VictoryCondition fires. It is deactivated
                    // and then activated.
                    var rewarding = new Rewarding
                    {
                        triggers = new List<Game.Scripts.Conditions.ICondition> { new VictoryCondition() },
                        effects = new List<IEffect> {new EndLevelEffect()}
                    };

                    // Observes only tiles that are neither INVISIBLE nor EMPTY.
                    var tileCollectionCondition = new Game.Scripts.Conditions.TileCollectionCondition(
                        Level.current.tileScheme.tiles.Where(t => t.tileState != TileState.INVISIBLE && t.tileState != TileState.EMPTY));

                    rewarding.Deactivate();
                    rewarding.Activate();

                    // The condition's observer coroutine is pushed onto the stack that keeps the
                    // game from quitting while it runs. Its scope state is passed by reference, so
                    // the condition holds it.
                    CoroutinesGlue.DoNotQuitWhileThisIsRunning.push(
                        tileCollectionCondition.ObserveCondition()
                        .getEnumerator()
                        .ApplyToSelf(ref tileCollectionCondition.scopeState));

                    break;
                }
            }
        }

        protected override void EndStep(Step step)
        {
            switch (step)
            {
                case Step.WaitForLevelStart:
                    HideDim();
                    break;
                case Step.ShowHUD:
                    waitingForEnergy = false;
                    HideArrow();
                    gameplay.UIHelper.ShowOptionsAndBuyButtons();
                    break;
                case Step.ShowTapOnBalls:
                {
                    // Restores the player's selected character group on the creator and disables
                    // the creator until FreePlay sets its tap logic.
                    level.newPowerupCreator.currentCharacter = characterManager.GetPlayerSelectedCharacterGroup();
                    level.newPowerupCreator.enabled = false;
                    clusterizer.onClusterCollected -= ClusterCollected;
                    break;
                }
                case Step.WaitForPowerUpCreation:
                    gameplay.onPowerUpCreated -= PowerUpCreated;
                    break;
                case Step.ShowTapOnPowerUp:
                {
                    clusterizer.onClusterCollected -= YellowClusterCollected;
                    level.newPowerupCreator.Reset();
                    break;
                }
                case Step.ShowAfterTapMessage:
                    PermanentlyHideHand();
                    HideDim();
                    break;
                case Step.FreePlay:
                {
                    // Putting the level's tile logic back and resetting the lobby is deferred
                    // through Invoke rather than done inside EndStep.
                    Invoke(() =>
                    {
                        clusterizer.tapLogic = level.currentTileLogic;
                        clusterizer.ResetLobby();
                    });
                    break;
                }
                case Step.Finished:
                {
                    // Finishing puts the level's tile logic back on the clusterizer and marks the
                    // tutorial passed. It then fires level start and the reward event and flags
                    // the context as free play.
                    clusterizer.tapLogic = level.currentTileLogic;
                    clusterizer.onClusterCollected -= ClusterCollected;
                    characterManager.gameplay.tutorialPassed = true;
                    level.Handler.OnLevelStart();
                    level.Handler.DispatchEvent(new Game.Scripts.Events.GameRewardedEventArgs());
                    level.currentContext["isFreePlay"] = true;

                    break;
                }
            }
        }

        private void ClusterCollected(Cluster cluster)
        {
            // Only YELLOW_SPECIAL and YELLOW clusters advance; every other type is ignored.
            if (cluster.type != ClusterType.YELLOW_SPECIAL && cluster.type != ClusterType.YELLOW)
                return;
            Advance();
        }

        private void PowerUpCreated(Cluster obj)
        {
            // Moves the camera to a second effect target before leaving WaitForPowerUpCreation.
            TutorialUtils.SetCameraOnTarget("effectBalon12_12");
            Advance();
        }

        private void YellowClusterCollected(Cluster obj)
        {
            Advance();   
        }

        protected override void SkipTutorial()
        {
            // The tutorial is marked passed before the base skip runs, so a skip counts as
            // completion.
            TutorialManager.Instance.SetTutorialWasPassed<PowerupTutorial>();
            base.SkipTutorial();
        }
    }
}
