/*
 * Teaches the hammer booster. After gameplay starts it highlights the HUD hammer button; on a
 * click it shows the hammer narrative, records the hammer count and waits on the tap-logic
 * condition. OnHammerTime masks the board and disables tap input and the tap-logic condition.
 * OnHammerDeactivate re-enables tap logic and the condition and removes the context's hammer
 * handlers and the game-over handler. OnMovesPurchased runs when the game-over screen is enabled;
 * it always tears down, and when the count is unchanged it also masks the board and disables tap
 * logic. OnStart disables tap input and OnStop restores it.
 */
using Game.Boosters;
using Game.Inventories;
using UserInterface.MovieClips;
using DiContainer = Ixtarex.Engine.Di.Container;
using Game.Components;
using Game.Scripts;
using Game.Scripts.Conditions;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Button = UserInterface.MovieClips.Button;
using Ixtarex.Engine;
using UserInterface.Screens;
using UserInterface.Components;

namespace UserInterface.Tutorials
{
    public class HammerTutorial : TutorialBase<HammerTutorial.Step>
    {
        public enum Step
        {
            WaitForStart,
            ShowTapOnHammer,
            UseHammer,
            FreePlay,
            LevelEndSequence,
            Finished,
        }

        public override string ID => "HammerTutorial";
        UserInterface.MovieClips.IngameHUDHammerButton btnHammer;
        Inventory inventory;
        /// <summary>
        /// Hammer count read when UseHammer starts; OnMovesPurchased compares the current count
        /// against it.
        /// </summary>
        int initialHammerCount;
        /// <summary>
        /// The button and the inventory are looked up on first use and cached in their fields.
        /// </summary>
        UserInterface.MovieClips.IngameHUDHammerButton BtnHammer => btnHammer ?? (btnHammer = Context.HUD.BtnHammer);

        Inventory Inventory => inventory ?? (inventory = Context.GetChild<Inventory>("Inventory"));
        protected override void StartStep(Step step)
        {
            switch (step)
            {
                case Step.WaitForStart:
                    // Jumps to ShowTapOnHammer once gameplay starts.
                    TutorialCondition
                        .WaitForEvent(EventSystem, "start-ui-to-gameplay-transition")
                        .Jump(tutorial: tutorial, step: Step.ShowTapOnHammer)
                        .Start(tutorial);
                    break;

                case Step.ShowTapOnHammer:
                    // Tap input is off and the hammer button is highlighted; a click on it jumps
                    // to UseHammer.
                    Context.TapInputListener.Enabled = false;
                    Context.HUD.SetTutorialObject(BtnHammer);
                    TutorialCondition
                        .WaitForEvent(BtnHammer.EventSystem, Button.Event.Click)
                        .Jump(
                            tutorial: tutorial,
                            step: Step.UseHammer)
                        .Start(tutorial);
                    break;

                case Step.UseHammer:
                    Context.Narrative.Show("Tutorial_Hammer_1");
                    Context.Narrative.ShowRepeated("Tutorial_Hammer_2");

                    Context.HUD.SetTutorialObject(null);
                    initialHammerCount = Inventory.GetBoosterCount(BoosterType.Hammer);
                    // Ends the step on a CancelBoardCondition, created by the factory and checked
                    // on the tap-logic condition.
                    TutorialCondition.WaitForCondition(Context.TapLogicCondition,() => new CancelBoardCondition()).Start(tutorial);

                    // Subscribes OnHammerTime to the context's OnHammerTime event and
                    // OnMovesPurchased to the game-over screen's Enabled event.
                    Context.EventSystem.On("OnHammerTime", OnHammerTime);
                    Context.GameOverScreen.EventSystem.On(Screen.Event.Enabled, OnMovesPurchased);
                    break;

                case Step.FreePlay:
                    Context.FireWorks.Show(FireWorks.Type.StarsBox);
                    Context.TapInputListener.Enabled = true;
                    Context.HUD.SetTutorialObject(null);
                    Context.TapLogic.TouchMask.HideMask();
                    Context.Narrative.Hide();
                    Context.Narrative.ShowEncouragementText("Tutorial_Hammer_3");
                    // FreePlay adds the deactivate handler; when that event fires, it removes the
                    // context subscriptions and the game-over handler.
                    Context.EventSystem.On("OnHammerDeactivate", OnHammerDeactivate);
                    Context.GameOverScreen.EventSystem.On(Screen.Event.Enabled, OnMovesPurchased);
                    break;

                case Step.LevelEndSequence:
                    // Ends once the hammer button reports a count of 0.
                    TutorialCondition.WaitForValue(BtnHammer.EventSystem, ButtonActivateBooster.Event.CountChanged, args => args.Value == 0).Start(tutorial);
                    break;
            }
        }

        private void OnMovesPurchased()
        {
            // Do nothing if the player used the hammer before the game ended
            if (Inventory.GetBoosterCount(BoosterType.Hammer) != initialHammerCount)
            {
                // Both branches tear down the handlers; only the unchanged-count path goes on to
                // lock the board.
                OnHammerDeactivate();
                return;
            }

            OnHammerDeactivate();
            Context.TapLogic.TouchMask.ShowMask();
            Context.TapLogic.Enabled = false;
        }

        protected override void OnStart()
        {
            Context.TapInputListener.Enabled = false;
        }

        protected override void OnStop()
        {
            // Removes the handlers and restores tap logic before re-enabling tap input.
            OnHammerDeactivate();
            Context.TapInputListener.Enabled = true;
        }

        /// <summary>
        /// Called from OnStop, OnMovesPurchased, the end of Finished, and the OnHammerDeactivate
        /// event.
        /// </summary>
        private void OnHammerDeactivate()
        {
            Context.TapLogic.Enabled = true;
            Context.TapLogicCondition.Enabled = true;
            Context.TapLogic.TouchMask.HideMask();
            Context.GameOverScreen.EventSystem.RemoveOn(Screen.Event.Enabled, OnMovesPurchased);
            Context.EventSystem.RemoveOn("OnHammerDeactivate", OnHammerDeactivate);
            Context.EventSystem.RemoveOn("OnHammerTime", OnHammerTime);
        }

        private void OnHammerTime()
        {
            Context.TapLogic.TouchMask.ShowMask();
            Context.TapLogicCondition.SetEnabled(false);
            Context.TapInputListener.Enabled = false;
            Context.Narrative.ShowRepeated("Tutorial_Hammer_3");
        }

        protected override void EndStep(Step step)
        {
            switch (step)
            {
                case Step.UseHammer:
                    // Leaving UseHammer shows the touch mask.
                    Context.TapLogic.TouchMask.ShowMask();
                    break;

                case Step.Finished:
                    // Order matters here. OnHammerTime first masks the board, disables input and
                    // repeats the text; OnHammerDeactivate then re-enables tap logic and its
                    // condition, hides the mask and removes the handlers. Tap input stays off
                    // until OnStop.
                    OnHammerTime();
                    OnHammerDeactivate();
                    break;
            }
        }
    }
}
