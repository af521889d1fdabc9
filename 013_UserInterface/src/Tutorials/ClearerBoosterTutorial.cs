/*
 * Teaches a row or column clearing booster. ClearerBoosterTutorial holds the whole step flow; the
 * two subclasses supply only the HUD button, the BoosterType, and which activate-click event on
 * the tutorial event system calls OnActivationTime. The flow waits for gameplay to start, points
 * at the booster button, shows the booster narrative once the button is clicked, and waits for a
 * booster-applied event and the button's completion. It then watches the button's count to choose
 * between FreePlay and LevelEndSequence. OnActivationTime, OnDeactivationTime and OnMovesPurchased
 * add and remove handlers on the button and the game-over screen, and OnStop removes them again.
 */
using Game.Boosters;
using Game.Inventories;
using Ixtarex.Logs;
using Game.Scripts.Conditions;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using UserInterface.MovieClips;
using UserInterface.Screens;

namespace UserInterface.Tutorials
{
    /// <summary>
    /// Column variant: its activation handler listens for ColActivateClick.
    /// </summary>
    public class ColumnClearerBoosterTutorial : ClearerBoosterTutorial
    {
        public override string ID => "ColumnClearerTutorial";

        public override ButtonActivateBooster BtnBooster => Context.HUD.BtnColumnClearer;

        public override BoosterType BoosterType => BoosterType.ColumnClearer;

        protected override void RegisterOnActivationEvents()
        {
            EventSystem.On(ButtonActivateBooster.Event.ColActivateClick, OnActivationTime);
        }

        protected override void UnregisterOnActivationEvents()
        {
            EventSystem.RemoveOn(ButtonActivateBooster.Event.ColActivateClick, OnActivationTime);
        }
    }

    /// <summary>
    /// Row variant: its activation handler listens for RowActivateClick.
    /// </summary>
    public class RowClearerTutorial : ClearerBoosterTutorial
    {
        public override string ID => "RowClearerTutorial";

        public override ButtonActivateBooster BtnBooster => Context.HUD.BtnRowClearer;

        public override BoosterType BoosterType => BoosterType.RowClearer;

        protected override void RegisterOnActivationEvents()
        {
            EventSystem.On(ButtonActivateBooster.Event.RowActivateClick, OnActivationTime);
        }

        protected override void UnregisterOnActivationEvents()
        {
            EventSystem.RemoveOn(ButtonActivateBooster.Event.RowActivateClick, OnActivationTime);
        }
    }

    /// <summary>
    /// Base flow. Its own BtnBooster and BoosterType are getter-only auto-properties with default
    /// values, so every step that reads the button relies on a subclass override.
    /// </summary>
    public class ClearerBoosterTutorial : TutorialBase<ClearerBoosterTutorial.Step>
    {
        public enum Step
        {
            WaitForStart,
            ShowTapOnBooster,
            ShowTapOnBalls,

            WaitBoosterAnimationToEnd,
            ShowBoosterReminder,

            FreePlay,
            LevelEndSequence,
            Finished,
        }

        public override string ID => "ClearerBoosterTutorial";

        public virtual ButtonActivateBooster BtnBooster { get; }
        public virtual BoosterType BoosterType { get; }

        /// <summary>
        /// Looks up the Inventory child on first use and caches it in the inventory field.
        /// </summary>
        private Inventory Inventory => inventory ?? (inventory = Context.GetChild<Inventory>("Inventory"));
        private IngameHUD ingameHUD;

        /// <summary>
        /// Booster count read when ShowBoosterReminder starts. The count conditions and
        /// OnMovesPurchased compare against it.
        /// </summary>
        private int initialBoosterCount;
        private FreeBlastTapLogic tapLogic;
        private Inventory inventory;

        protected override void OnStart()
        {
            // Tap input stays off from the start until FreePlay or OnStop turns it back on.
            Context.TapInputListener.Enabled = false;
        }

        protected override void OnStop()
        {
            // ignore the ClearerBooster condition
            BtnBooster.OnComplete -= OnDeactivationTime;
            BtnBooster.OnCancel -= OnDeactivationTime;
            // Unsubscribing here as well as in OnDeactivationTime means a stop in the middle of a
            // step leaves no handler on the button.
            UnregisterOnActivationEvents();

            tapLogic.Enabled = true;
            Context.TapInputListener.Enabled = true;
        }

        protected override void StartStep(Step step)
        {
            switch (step)
            {
                case Step.WaitForStart:
                    // Unlike the later steps, this one names its target: once gameplay starts it
                    // jumps to ShowTapOnBooster.
                    TutorialCondition
                        .WaitForEvent(EventSystem, "start-ui-to-gameplay-transition")
                        .Jump(tutorial: tutorial, step: Step.ShowTapOnBooster)
                        .Start(tutorial);
                    break;

                case Step.ShowTapOnBooster:
                    tapLogic.Enabled = false;
                    // Tiles are made non-interactive, the HUD background is hidden, and the touch
                    // highlight is moved to the button's coordinates.
                    tapLogic.SetTilesState(false);
                    ingameHUD.Tutorial.IsBackgroundVisible = false;
                    tapLogic.HighlightTilesForPoint(BtnBooster.x, BtnBooster.y);

                    // Subscribes the subclass's activate-click handler before the wait for the
                    // button click is started.
                    RegisterOnActivationEvents();

                    TutorialCondition
                        .WaitForEvent(BtnBooster, UserInterface.MovieClips.Button.Event.Click)
                        .Start(tutorial);
                    break;

                case Step.ShowTapOnBalls:
                    // Text keys are built from the enum name. For example, BoosterType.RowClearer
                    // gives Tutorial_Clears_RowClearer and Tutorial_Clears_RowClearer_Repeat.
                    Context.Narrative.Show("Tutorial_Clears_" + BoosterType.ToString());
                    Context.Narrative.ShowRepeated("Tutorial_Clears_" + BoosterType.ToString() + "_Repeat");
                    tapLogic.TouchMask.ShowMask();
                    TutorialCondition
                        .WaitForEvent(EventSystem, "booster-applied")
                        .Start(tutorial);
                    break;

                case Step.WaitBoosterAnimationToEnd:
                    TutorialCondition.WaitForEvent(BtnBooster, UserInterface.MovieClips.Button.Event.Complete).Start(tutorial);
                    break;

                case Step.ShowBoosterReminder:

                    // From here, both completing and cancelling the booster call
                    // OnDeactivationTime, which removes these two handlers itself.
                    BtnBooster.OnComplete += OnDeactivationTime;
                    BtnBooster.OnCancel += OnDeactivationTime;

                    tapLogic.SetTilesState(false);
                    ingameHUD.Tutorial.SetObject(new UserInterface.MovieClips.Button.TutorialObject(BtnBooster) { useBackground = false });


                    // Snapshot for the count checks below: with a count of 2, the step ends when
                    // CountChanged reports 3 or 2. It then jumps to FreePlay on mystery-booster
                    // level types and to LevelEndSequence otherwise.
                    initialBoosterCount = Inventory.GetBoosterCount(BoosterType);

                    // This booster cannot be used twice in a row
                    TutorialCondition.Any(
                        TutorialCondition.WaitForValue(BtnBooster.EventSystem, ButtonActivateBooster.Event.CountChanged,
                            args => args.Value == initialBoosterCount + 1),
                        TutorialCondition.WaitForValue(BtnBooster.EventSystem, ButtonActivateBooster.Event.CountChanged,
                            args => args.Value == initialBoosterCount)
                    ).Jump(tutorial: tutorial, step: Context.LevelManager.CurrentLevelType.IsMysteryBooster() ? Step.FreePlay : Step.LevelEndSequence)
                    .Start(tutorial);
                    break;

                case Step.FreePlay:
                    // Undoes the guided state: clears the HUD highlight, re-enables tiles, the tap
                    // listener and tap logic, and removes the mask.
                    ingameHUD.Tutorial.SetObject(null);
                    tapLogic.SetTilesState(true);
                    Context.TapInputListener.Enabled = true;
                    tapLogic.TouchMask.HideMask();
                    tapLogic.Enabled = true;
                    Context.Narrative.Show("Tutorial_Clears_Generic");
                    break;

                case Step.LevelEndSequence:
                    // Ends once the button reports a count of 0.
                    TutorialCondition.WaitForValue(BtnBooster.EventSystem, ButtonActivateBooster.Event.CountChanged, args => args.Value == 0).Start(tutorial);
                    break;
            }
        }

        protected override void EndStep(Step step)
        {
            switch (step)
            {
                // Re-enables the tiles that ShowTapOnBooster disabled and brings the HUD
                // background back.
                case Step.ShowTapOnBooster:
                    tapLogic.SetTilesState(true);
                    ingameHUD.Tutorial.ShowBackground();
                    break;

                case Step.ShowTapOnBalls:
                    // Only logs when the round has no color goals; the list is not used otherwise.
                    var colorBalls = Context.CurrentLevel.CurrentRound.GoalController.ColorGoals;
                    if (colorBalls.Count <= 0)
                    {
                        Log.Error("Not color goals found in this level!");
                        break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs on the activate click. It unlocks the tiles, clears the narrative and HUD
        /// highlight, drops the mask, subscribes the activate-click handler again, and adds
        /// OnMovesPurchased to the game-over screen's OnShow.
        /// </summary>
        protected void OnActivationTime()
        {
            tapLogic.SetTilesState(true);
            Context.Narrative.Reset();
            ingameHUD.Tutorial.SetObject(null);
            tapLogic.TouchMask.HideMask();
            RegisterOnActivationEvents();
            ingameHUD.GameOver.OnShow += OnMovesPurchased;
        }

        /// <summary>
        /// Removes the completion, cancel, activate-click and game-over handlers. It is called from
        /// the button's OnComplete and OnCancel and from OnMovesPurchased.
        /// </summary>
        protected void OnDeactivationTime()
        {
            BtnBooster.OnComplete -= OnDeactivationTime;
            BtnBooster.OnCancel -= OnDeactivationTime; 
            UnregisterOnActivationEvents();
            ingameHUD.GameOver.OnShow -= OnMovesPurchased;
        }

        /// <summary>
        /// Runs when the game-over screen shows. If the button value still equals
        /// initialBoosterCount, it tears down the handlers, then locks tiles, masks touches and
        /// disables tap logic.
        /// </summary>
        private void OnMovesPurchased()
        {
            // Do nothing if the player used the booster before the game ended
            if (BtnBooster.Value != initialBoosterCount)
                return;

            OnDeactivationTime();
            tapLogic.SetTilesState(false);
            tapLogic.TouchMask.ShowMask();
            tapLogic.Enabled = false;
        }

        /// <summary>
        /// Hooks for the subclasses; the base versions subscribe nothing.
        /// </summary>
        protected virtual void RegisterOnActivationEvents() { }
        protected virtual void UnregisterOnActivationEvents() { }
    }
}
