/*
 * Walks the player from entering the main menu to opening the heart menu from the top bar's life
 * widget. The EnterMainMenu step builds the whole sequence. A task starts the main menu transition
 * and swaps the repository's current level. Later subscriptions react to the main menu's State and
 * the heart menu's Open. A stop handler restores screen data and the saved level once Level1_1
 * reloads. WaitForHeartMenuLoad adds a LifeHole sprite and a tap handler to the life widget, and
 * EndStep removes both again.
 */
using System;
using System.Threading;
using Game;
using Game.Tutorials;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Screens;
using Ixtarex.Util;
using Game.Components;
using Game.Scripts;
using Game.DataTables;

namespace UserInterface.Tutorials
{
    class LifePointTutorial : TutorialBase<LifePointTutorial.Step>
    {
        public override string ID { get; } = "LifePointTutorial";

        public enum Step
        {
            EnterMainMenu,
            WaitForTopbarToShow,
            WaitForHeartMenuLoad,
            Finished
        }

        protected override void StartStep(Step step)
        {
            switch (step)
            {
                case Step.EnterMainMenu:
                    var cancellationTokenSource = new CancellationTokenSource();
                    // Both locals are captured by the lambdas below. They are filled only when the
                    // main menu transition completes and read back in the stop handler, so the
                    // saved level can be restored only if that transition finished.
                    Game.CaptainPlanet.DataTables.MapLevelsTableData.Level bootedLevel = null;
                    Game.CaptainPlanet.DataTables.MapLevelsTableData.Level level1_1 = null;

                    Sequence = TimelineSequence.Sequence("life_point_tutorial", false);
                    Sequence
                        .Task(() =>
                        {
                            // The start scene depends on PreviousState. Playing or PauseMenu
                            // starts the transition from Level1_1, and any other state, for
                            // example Loading, starts it from Boot.
                            var transition = Game.Components.PromisedMainMenu.EnterMainMenu(PreviousState == MenuSystem.InGameState.Playing || PreviousState == MenuSystem.InGameState.PauseMenu ? Game.Scripts.SceneManager.Scene.Level1_1 : Game.Scripts.SceneManager.Scene.Boot, cancellationTokenSource.Token);
                            transition.OnCompletion(x =>
                            {
                                // Keeps the level that was current before the tutorial so the stop
                                // handler can put it back.
                                bootedLevel = Game.CaptainPlanet.DataTables.CaptainPlanetRepository.Instance?.CurrentLevel;
                                level1_1 = Game.CaptainPlanet.DataTables.CaptainPlanetRepository.Instance?.GetLevelData(4, EpisodeStageMode.Type.STORY);
                                // Makes the story level with id 4 current while the tutorial runs;
                                // it stays current unless the stop handler restores bootedLevel.
                                Game.CaptainPlanet.DataTables.CaptainPlanetRepository.Instance.CurrentLevel = level1_1;

                                // Complete runs inside the completion callback, so this task
                                // finishes when the transition does, not when the outer lambda
                                // returns.
                                Complete();
                            });
                        });
                    // On the Spinning state the chain waits for the main menu to be on top and
                    // yields once. It then registers the move to WaitForTopbarToShow twice, once
                    // guarded by the top bar's TopbarInTransition flag and once without a guard.
                    Sequence
                        .Subscribe(Global.MainMenu, e => e.State).Go(State.Spinning)
                        .Task(async () => await CoroutineHelper.WaitForMainMenuOnTop())
                        .Task(async () => await CoroutineHelper.Yield())
                        .Go(Step.WaitForTopbarToShow).Unless(() => (Global.MainMenu as MainMenu).TopbarInTransition)
                        .Go(Step.WaitForTopbarToShow);
                    // On Showing, OnTopbarShown clears any leftover hole and touches before the
                    // move to WaitForHeartMenuLoad.
                    Sequence
                        .Subscribe(Global.MainMenu, e => e.State).Go(State.Showing)
                        .Invoke(OnTopbarShown)
                        .Go(Step.WaitForHeartMenuLoad);
                    // The tutorial reaches Finished when the heart menu's Open value changes.
                    Sequence
                        .Subscribe(Global.MainMenu.HeartMenu, e => e.Open).Go(Step.Finished);
                    // The stop handler chains three waits: Level1_1 loaded, then level init, then
                    // a live GameLogic instance. Screen data is restored only after all three.
                    OnStop(() =>
                    {
                        // With no attached Scene nothing is restored, and the id-4 level stays
                        // current.
                        if (HasAttached<Scene>())
                        {
                            var scene = GetAttached<Scene>();
                            scene.OnSceneLoaded(SceneManager.Scene.Level1_1, () =>
                            {
                                // This bool is captured when Level1_1 finishes loading; the
                                // WhenTrue below reads the live instance, not the captured value.
                                var gameLogicInitialized = Attached<GameLogic>.Instance != null;
                                scene.OnLevelInit(() =>
                                {
                                    CoroutineHelper.WhenTrue(() => Attached<GameLogic>.Instance != null, () =>
                                    {
                                        // Kept as a delegate so it runs only once the main menu
                                        // screen's FlashObject exists.
                                        var snapshotScreenPointsWhenReady = new Action(() =>
                                        {
                                            var mainMenu = Attached<MainMenu>.Instance;
                                            // Either null skips the screen and top bar restore,
                                            // but the world modals are still restored below.
                                            if (mainMenu != null && mainMenu.Screen != null)
                                            {
                                                // Resets the screen and top bar screenPoints from
                                                // their current action-point data and scrolls the
                                                // page back to y = 0.
                                                mainMenu.Screen.screenPoints = mainMenu.Screen.currentData.actionPoint;
                                                mainMenu.Screen.PageRef.Data.y = 0;
                                                mainMenu.TopBar.screenPoints = mainMenu.Screen.TopBar.currentData.actionPoint;
                                                mainMenu.TopBar.RestoreModals();
                                            }

                                            var world = Game.Components.PromisedWorld.Instance;
                                            if (world != null)
                                            {
                                                world.RestoreModals(world.WorldRef.Modals);
                                            }
                                        });

                                        CoroutineHelper.WhenTrue(() => Global.MainMenu?.Screen?.FlashObject != null, snapshotScreenPointsWhenReady);

                                        // bootedLevel is null when the transition never completed
                                        // or no level was current at that time. In that case the
                                        // id-4 level remains current.
                                        if (bootedLevel != null)
                                        {
                                            Game.CaptainPlanet.DataTables.CaptainPlanetRepository.Instance.CurrentLevel = bootedLevel;
                                        }
                                    });
                                });
                            });
                        }
                    });
                    break;
                case Step.WaitForTopbarToShow:
                    Sequence.SubscribersOnce(() => (Global.MainMenu as MainMenu).TopBarExitCompleted - OnTopbarShown);
                    break;
                case Step.WaitForHeartMenuLoad:
                    // The sequence is ended before the hole and tap handler are added. From here
                    // on the step is driven by the tap handler and by EndStep.
                    Sequence.End();
                    var topBarLife = Global.MainMenu.TopBar.TopBarLife;
                    // The sprite's name is LifeHole so EndStep and OnTopbarShown can find it with
                    // GetChild.
                    var hole = new Sprite("LifeHole");
                    topBarLife.AddChild(hole);
                    // Subscribed here and removed only in EndStep for this step.
                    topBarLife.TouchTap += TopBarLife_TouchTap;
                    break;
                case Step.Finished:
                    Sequence.End();
                    break;
            }
        }

        protected override void EndStep(Step step)
        {
            switch (step)
            {
                case Step.WaitForHeartMenuLoad:
                    var topBarLife = Attached<MainMenuTopBar>.Instance.TopBarLife;
                    var hole = topBarLife.GetChild("LifeHole");
                    // The handler is removed only when the hole is still present, so the two are
                    // always taken away together.
                    if (hole != null)
                    {
                        topBarLife.TouchTap -= TopBarLife_TouchTap;
                        topBarLife.RemoveChild(hole);
                    }
                    break;
            }
        }

        /// <summary>
        /// Removes a LifeHole left on the life widget and clears its pending touches once the top
        /// bar has shown.
        /// </summary>
        private void OnTopbarShown()
        {
            var topBarLife = Attached<MainMenuTopBar>.Instance.TopBarLife;
            var hole = topBarLife.GetChild("LifeHole");
            if (hole != null)
            {
                topBarLife.RemoveChild(hole);
            }
            Global.MainMenu.TopBar.TopBarLife.CleanUpTouches();
        }

        private void TopBarLife_TouchTap(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            // Taps arriving in any other step do nothing, even while the handler is still
            // attached.
            if (Sequence.CurrentStep == Step.WaitForHeartMenuLoad)
            {
                Global.MainMenu?.OpenHeartMenu(Game.Components.MainMenu.HeartMenu.OpenedFrom.LIFE_TOPBAR);
            }
        }
    }
}
