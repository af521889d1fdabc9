/*
 * Points a returning player to the post-progress screen from the main menu. WaitForStart enters
 * the main menu from Level4_6 and subscribes to its State. The state subscriptions lead to
 * WaitForStartButton, or straight to Finished once the menu spins. WaitForStartButton attaches a
 * spin button handler that opens the post-progress screen with a blinking tap guide, and EndStep
 * detaches it again. Finished removes the guide under PermEvent_hole and completes. The nested
 * Condition runs its Check whenever new post-progress levels arrive, unless the rank to show is
 * bronze.
 */
using System.Linq;
using Game;
using Game.Tutorials;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Screens;
using L = Ixtarex.Logs.Log;
using LevelChange = Game.Scripts.SceneManager.LevelChange;
using System.Threading;

namespace UserInterface.Tutorials
{
	public partial class PostProgressTutorial : TutorialBase<PostProgressTutorial.Step>
	{
		public override string ID { get; } = "PostProgressTutorial";

        private MainMenu mainMenu;
        
		public enum Step
		{
			WaitForStart,
			WaitForStartButton,
			ShowTapOnStartButton,
			Finished
		}

        protected override void StartStep(Step step)
        {
            switch (step)
            {
                case Step.WaitForStart:
                    var cancellationTokenSource = new CancellationTokenSource();
                    Sequence = TimelineSequence.Sequence("post_progress_tutorial", false);
                    Sequence
                        .Task(() =>
                        {
                            // The transition always starts from Level4_6, whatever the previous
                            // state was.
                            var transition = Game.Components.PromisedMainMenu.EnterMainMenu(Game.Scripts.SceneManager.Scene.Level4_6, cancellationTokenSource.Token);
                            transition.OnCompletion(x => Complete());
                        });
                    // The step is guarded by HasReachedConfiguredLevel.
                    Sequence.Subscribe(Global.MainMenu, e => e.State).Go(State.Showing).Unless(() => HasReachedConfiguredLevel());
                    Sequence.Subscribe(Global.MainMenu, e => e.State).Go(Step.WaitForStartButton);
                    // A Spinning state ends the tutorial straight away, from whichever step is
                    // running.
                    Sequence.WaitForEvent(Global.MainMenu, e => e.State)
                        .Where(x => x == State.Spinning)
                        .Go(Step.Finished);
                    break;
                case Step.WaitForStartButton:
                    // The handler is attached here and detached in EndStep for this step.
                    Sequence.Task(() => Global.MainMenu.SpinHeroButton.Pressed += SpinHeroButton_Pressed)
                        .WaitFor(() => UI.Flash.Display.Sprite.Get("MainMenu_screen")?.GetChild("PostProgress")?.GetChild("PermEvent_hole")?.GetChild(UI.Flash.Display.Sprite.GuideSpritePrefix) != null)
                        .Go(Step.Finished);
                    break;
                case Step.Finished:
                    // Removes that guide, if present, before completing.
                    UI.Flash.Display.Sprite.Get("MainMenu_screen")?.GetChild("PostProgress")?.GetChild("PermEvent_hole")?.GetChild(UI.Flash.Display.Sprite.GuideSpritePrefix)?.Remove();
                    Complete();
                    break;
            }
        }

        protected override void EndStep(Step step)
        {
            switch (step)
            {
                case Step.WaitForStartButton:
                    // Global.MainMenu can be gone by now, and then nothing is detached.
                    if (Global.MainMenu != null)
                        Global.MainMenu.SpinHeroButton.Pressed -= SpinHeroButton_Pressed;
                    break;
            }
        }

        private void SpinHeroButton_Pressed(MainMenu result)
        {
            // Opens the post-progress screen first, then spawns the tap guide on that screen's
            // PostProgressButton.
            result.OpenPostProgressScreen();
            SoftTutorialHelper.SpawnTapGuide(result.Screen.PostProgressButton, TemplateType.ForwardBlink);
        }

        private void Sequence_Start(object x)
        {
            if (Sequence.CurrentStep == Step.ShowTapOnStartButton)
            {
                Sequence.CurrentStep = Step.Finished;

                UI.Flash.Display.Sprite.Get("MainMenu_screen")?.GetChild("PostProgress")?.GetChild("PermEvent_hole")?.GetChild(UI.Flash.Display.Sprite.GuideSpritePrefix)?.Remove();
                Global.MainMenu.SpinHeroButton.Pressed -= SpinHeroButton_Pressed;
            }
        }


        public class Condition : TutorialCondition
        {
            protected override void RegisterEvents()
            {
                // For the bronze rank the condition does not subscribe, so Check never runs from
                // new post-progress levels.
                if (Game.Aspects.SettingsAspect.Instance.RankToShow == Game.CaptainPlanet.Social.Rank.Type.BRONZE)
                {
                }
                else
                {
                    Game.Aspects.SettingsAspect.Instance.NewPostProgressLevelsArrivedDelegate.NewDataArrived += OnNewPostProgressLevelsAdded;
                }
            }

            protected override void UnregisterEvents()
            {
                // Removing a handler that was never added does nothing on a C# event, so this also
                // works for the bronze case.
                Game.Aspects.SettingsAspect.Instance.NewPostProgressLevelsArrivedDelegate.NewDataArrived -= OnNewPostProgressLevelsAdded;
            }

            private void OnNewPostProgressLevelsAdded()
            {
                // Each batch of new post-progress levels triggers a new Check.
                Check();
            }
        }
    }
}
