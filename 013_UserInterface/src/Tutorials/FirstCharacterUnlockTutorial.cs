/*
 * Points the player at the main menu's character machine. EnterMainMenu subscribes Jump to every
 * main-menu entry and also calls it at once. Each Jump moves to UnlockCharacter and arms a jump to
 * Finished for when the POI1 screen is entered. UnlockCharacter turns the level booster off,
 * highlights the machine and jumps to Finished on a click. Finished removes the subscription and
 * turns the booster back on, and the end of Finished clears the HUD highlight.
 */
using Game.Scripts;
using Game.Scripts.Conditions;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;

namespace UserInterface.Tutorials
{
    public sealed class FirstCharacterUnlockTutorial : TutorialBase<FirstCharacterUnlockTutorial.Step>
    {
        public enum Step
        {
            EnterMainMenu,
            UnlockCharacter,

            Finished,
        }

        public override string ID => "FirstCharacterUnlockTutorial";

        protected override void StartStep(Step step)
        {
            switch (step)
            {
                case Step.EnterMainMenu:
                    // Removing before adding keeps a single subscription if this step is started
                    // again.
                    Context.EventSystem.RemoveOn(Events.EnterMainMenu, Jump);
                    Context.EventSystem.On(Events.EnterMainMenu, Jump);
                    Jump();
                    break;
                case Step.Finished:
                    Context.EventSystem.RemoveOn(Events.EnterMainMenu, Jump);
                    Context.LevelBooster.SetActive(true);
                    break;
                case Step.UnlockCharacter:
                    Context.LevelBooster.SetActive(false);
                    Context.HUD.SetTutorialObject(Context.MainMenu.CharacterMachine, useMask: false);
                    TutorialCondition
                        .WaitForEvent(Context.MainMenu.CharacterMachine.EventSystem, Button.Event.Click)
                        .Jump(
                            tutorial: tutorial,
                            step: Step.Finished)
                        .Start(tutorial);
                    break;
            }
        }

        private void Jump()
        {
            // Runs on every main-menu entry as well as directly, so each entry restarts
            // UnlockCharacter and adds another wait on the POI1 screen.
            tutorial.JumpNow(Step.UnlockCharacter);
            TutorialCondition
                .WaitForEvent(Context.Screens.POI1_EventSystem, Screen.Event.Entered)
                .Jump(
                    tutorial: tutorial,
                    step: Step.Finished)
                .Start(tutorial);
        }

        protected override void EndStep(Step step)
        {
            switch (step)
            {
                case Step.Finished:
                    Context.HUD.SetTutorialObject(null);
                    break;
            }
        }
    }
}
