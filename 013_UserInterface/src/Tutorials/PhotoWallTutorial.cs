/*
 * Guides the player from the main menu into the photo wall, then back out to the booted
 * walkthrough scene and through its map narrative. Start enters the main menu and subscribes to
 * its State. ShowPhotoWall stores the photo wall, adds a tap guide and a hole sprite, and calls
 * StartStep directly. Pressing the photo wall's back button jumps to WaitForTapYourPicture, which
 * removes both overlays, loads the walkthrough scene and sends an analytics message. The last
 * steps put a tap guide on the narrative's next button and attach two conditional tasks to the
 * narrative.
 */
using System;
using Game;
using Game.Components.CampaignMap;
using Game.Tutorials;
using UserInterface.Screens;
using System.Threading;
using Game.Components;
using Game.Utils;
using LevelChange = Game.Scripts.SceneManager.LevelChange;

namespace UserInterface.Tutorials
{
    public partial class PhotoWallTutorial : TutorialBase<PhotoWallTutorial.Step>
    {
        public override string ID { get; } = "PhotoWallTutorial";

        /// <summary>
        /// Created when the Start step begins; its token goes into the main menu transition.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        private UserInterface.Screens.MainMenu mainMenu;
        /// <summary>
        /// Set by ShowPhotoWall. The photo wall steps and WaitForTapYourPicture use it directly, so
        /// ShowPhotoWall must run before them.
        /// </summary>
        private UserInterface.Screens.PhotoWall photoWall;

        public enum Step
        {
            Start,
            ShowTapOnPhotoWall,
            WaitForPhotoWall,
            WaitForTapYourPicture,
            WaitForTapYourReward,
            ShowTapOnNextStory,
            Finished
        }

        protected override void StartStep(Step step)
        {
            switch (step)
            {
                case Step.Start:
                    cancellationTokenSource = new CancellationTokenSource();
                    Sequence = TimelineSequence.Sequence("photowall_tutorial", false);
                    Sequence
                        .Task(() =>
                        {
                            
                            // Starts from Level1_1 after Playing or PauseMenu, and from Tutorial1
                            // for any other previous state.
                            var transition = Game.Components.PromisedMainMenu.EnterMainMenu(PreviousState == MenuSystem.InGameState.Playing || PreviousState == MenuSystem.InGameState.PauseMenu ? Game.Scripts.SceneManager.Scene.Level1_1 : Game.Scripts.SceneManager.Scene.Tutorial1, cancellationTokenSource.Token);
                            transition.OnCompletion(x => Complete());
                        });
                    Sequence
                        .Subscribe(Global.MainMenu, e => e.State).Go(ShowPhotoWall)
                        .In(Condition.TimeOut);
                    Sequence
                        .Subscribe(Global.MainMenu, e => e.State).Go(State.Closed)
                        .Task(() => SetUpTutorial());
                    break;

                case Step.ShowTapOnPhotoWall:
                    // The hole sprite is named so that WaitForTapYourPicture can find and remove
                    // it.
                    var hole = new UI.Flash.Display.Sprite("PhotoTutorial-iPad_hole");
                    photoWall.Container.AddChild(hole);

                    SoftTutorialHelper.SpawnTapGuide(Photo.Entry.Main.Content, TemplateType.Back);
                    
                    // Any change of the in-game state moves on to WaitForPhotoWall.
                    Sequence.Subscribe(Global.MenuSystem.CurrentState, e => e.InGameState).Go(Step.WaitForPhotoWall);
                    break;

                case Step.WaitForPhotoWall:
                    Sequence.SubscribersOnce(() => photoWall).Where(pw => pw.TutorialOpenedPhotoWall = true);

                    // Targets this same step again unless the menu is already in the PhotoWall
                    // state.
                    Sequence.Subscribe(Global.MenuSystem.StateStack, e => e.Changed).Go(step).Unless(() => Global.MenuSystem.CurrentState.InGameState == MenuSystem.InGameState.PhotoWall);
                    // The back button jumps ahead by setting CurrentStep, not through Go.
                    Sequence.Subscribers(() => (photoWall.BackButton as Button).Pressed += (sender, args) => Sequence.CurrentStep = Step.WaitForTapYourPicture);
                    break;

                case Step.WaitForTapYourPicture:
                    Sequence.Invoke(() => 
                        {
                            // Both removals use ?., so a hole or guide that is already gone is
                            // skipped.
                            photoWall.Container.GetChild("PhotoTutorial-iPad_hole")?.Remove(); 
                            photoWall.Container.GetChild(UI.Flash.Display.Sprite.GuideSpritePrefix)?.Remove();
                        })
                        .WaitFor(0.06f)
                        .Task(() =>
                        {
                            // If the booted walkthrough name is not in the list, TryGetValue
                            // leaves scene at the enum's default value, and that scene is loaded.
                            WalkthroughManager.WalkthroughList.TryGetValue(Game.Aspects.SettingsAspect.Instance.BootedWalkthroughName, out SceneManager.Scene scene);
                            SceneManager.CurrentScene = scene;
                            // The enum member's name is the level name requested, for example
                            // Scene.Level1_1 gives "Level1_1".
                            Game.Components.LoadingManager.RequestLoadLevel(scene.ToString());
                            var loadTransition = Game.Components.LoadingScreen.Instance.WaitForLoadCompletion();
                            loadTransition.OnCompletion(t =>
                            {
                                // Clears the map narrative step once the load has completed.
                                SceneManager.SendRequestMapNarrativeStep(null);
                                Complete();
                            });
                        })
                        .Task(() =>
                        {
                            // Reports the photo wall tutorial progress with the total number of
                            // photo trophy items.
                            AnalyticsHelper.SendMsgForProgressStep("PHOTOWALL TUTORIAL", PhotoTrophyInit.Instance.TotalItems);
                        })
                        .Go(Step.WaitForTapYourReward);
                    break;

                case Step.WaitForTapYourReward:
                    // Nothing is awaited in this step; it passes straight to ShowTapOnNextStory.
                    Sequence.Go(Step.ShowTapOnNextStory);
                    break;

                case Step.ShowTapOnNextStory:
                    // Waits until the whole path from the map screen to button_next exists; a
                    // missing link anywhere yields null and the wait goes on.
                    CoroutineHelper.WhenNotNull(() => UI.Flash.Display.Sprite.Get("IngameMap_screen")?.GetChild("map_narrative")?.GetChild("frame")?.GetChild("button_next"), (sprite) =>
                        {
                            SoftTutorialHelper.SpawnTapGuide(sprite, TemplateType.Back);
                        });

                    Sequence
                        .SubscribersOnce(() => ScreenManager.FindScreen<MapScreen>())
                        .Where(mapScreen => mapScreen.Narrative != null && !mapScreen.Narrative.HasAttached<ConditionalTask<bool>>())
                        .Task(mapScreen => mapScreen.Narrative.Attach(new ConditionalTask<bool>(() => mapScreen.Narrative.currentlyPlayedNarrativeStep < mapScreen.Narrative.narrativeStepsAmnt - 1)))
                        .Task(mapScreen => mapScreen.Narrative.Attach(new ConditionalTask<bool>(() => mapScreen.Narrative.currentlyPlayedNarrativeStep == mapScreen.Narrative.narrativeStepsAmnt - 1)))
                        .Go(Step.Finished);
                    break;

                case Step.Finished:
                    // Removes the tap guide from the next button if the path still exists.
                    UI.Flash.Display.Sprite.Get("IngameMap_screen")?.GetChild("map_narrative")?.GetChild("frame")?.GetChild("button_next")?.GetChild(UI.Flash.Display.Sprite.GuideSpritePrefix)?.Remove();

                    break;
            }
}

        protected override void EndStep(Step step)
        {
        }

        public PhotoWallTutorial()
        {
        }

        private void ShowPhotoWall(UserInterface.Screens.PhotoWall photoWall)
        {
            this.photoWall = photoWall;

            // True when the previous screen is null or is not a PhotoWall, so the guide is not
            // spawned a second time when returning from the photo wall.
            if (PreviousScreen as UserInterface.Screens.PhotoWall== null)
            {
                SoftTutorialHelper.SpawnTapGuide(Photo.Entry.Main.Content, TemplateType.Back);
            }

            var hole = new UI.Flash.Display.Sprite("PhotoTutorial-iPad_hole");
            photoWall.Container.AddChild(hole);

            // Puts the menu system into the PhotoWall state and marks the wall as opened from the
            // main menu.
            Global.MenuSystem.InGameState = Game.MenuSystem.InGameState.PhotoWall;
            photoWall.OpenedFrom = UserInterface.Screens.MainMenu.OpenedThrough.MAIN_MENU;

            // Calls StartStep itself instead of moving there through the sequence.
            StartStep(Step.WaitForTapYourPicture);
        }

        public class Condition : TutorialCondition
        {
            protected override void RegisterEvents()
            {
            }

            protected override void UnregisterEvents()
            {
            }

            private void EnterMainMenu(Game.Scripts.Events.EnterMainMenuEventArgs args)
            {
            }

            private void MenuStackChanged(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs args)
            {
            }

            private void Check()
            {
            }

            private bool MainPhotoExists { get; }

            private bool HasPhoto { get; }

            private bool IsLowLevel { get; }

            private bool IsRedirecting { get; }
        }
    }
}
