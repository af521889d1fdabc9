/*
 * Pause overlay that keeps the game paused while it is on the screen stack and shows quest
 * progress next to resume, give-up, sound and music buttons. Each time it is added to the stage it
 * rebuilds the quest progress data. Focus-in turns off touch placement and refreshes the sound
 * buttons. In narrative context it then waits one frame to attach an access point; otherwise it
 * listens for quest conditions and checks them at once. Focus-out undoes that setup, and a
 * fulfilled condition runs the same cleanup straight away.
 */
#pragma warning disable RECS0036 // Expression is always null.
#pragma warning disable CS1572
#pragma warning disable CS1573
#pragma warning disable SA1309
#pragma warning disable SA1202
#pragma warning disable RECS0029 // Avoid using async lambda for a void returning method
namespace UserInterface.Screens
{
    using System;
    using System.Collections.Generic;
    using Game.DataTables;
    using Game.Levels;
    using Game.LevelEnd;
    using Game.Narrative;
    using Game.Scripts;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Text;
    using UserInterface.Buttons;
    using UserInterface.Components;
    using UserInterface.MovieClips;
    using UIKit;
    using Foundation;
    using Ixtarex.Aspects;
    
    public class PauseMenu : global::UserInterface.Components.UIMenu, global::Ixtarex.Aspects.IFastAccess
    {
        public global::UserInterface.Components.TemplateBg bg;
        
        public global::Ixtarex.Engine.UI.Flash.Text.Textfield textLevelNumber;
        
        public global::Ixtarex.Engine.UI.Flash.Text.Textfield textLevelDesc;
        
        public global::UserInterface.Components.UIButton btnResume;
        
        public global::UserInterface.Buttons.ButtonGiveUp btnLeave;
        
        public global::UserInterface.Buttons.ButtonSound btnSound;
        
        public global::UserInterface.Buttons.ButtonMusic btnMusic;
        
        public global::Ixtarex.Engine.UI.Flash.Text.Textfield textQuest;
        
        public global::UserInterface.MovieClips.QuestProgress questProgress;
        
        private readonly global::Game.Scripts.GameLogic gameLogic;
        
        private readonly global::Game.Levels.LevelInfo currentLevel;
        
        private static System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        
        /// <summary>
        /// The back key resolves to the resume button, so pressing back does what tapping resume
        /// does.
        /// </summary>
        public override global::Ixtarex.Engine.UI.Flash.Display.InteractiveObject BackKeyHandler
        {
            get
            {
                return this.btnResume;
            }
        }
        
        public override bool PausesGame
        {
            get
            {
                return true;
            }
        }
        
        public PauseMenu()
        {
        }
        
        protected override void OnAddedToStage(object sender, System.EventArgs e)
        {
            // Any earlier rt object is disposed before a new one is assigned, so showing the menu
            // again does not leave the previous one alive.
            if (this.questProgress.rt != null)
            {
                this.questProgress.rt.Dispose();
            }
            this.questProgress.rt = global::UserInterface.Quests.NarrativeQuest.st(this.currentLevel.VisitedLocation, false);
            this.questProgress.UpdateDataQuests();
            global::Game.GameController gc = global::Game.GameController.sk;
            // The quest header text is fetched from localization on every stage add, so it follows
            // the current language.
            this.textQuest.text = gc.localizationSetup.Get("UI_L_Forbiddendoodads_Activechallenges");
        }
        
        public override void OnFocusIn(global::Ixtarex.Engine.UI.Controls.ViewsStackActionArgs<global::Ixtarex.Engine.UI.Controls.Menu> actionArgs)
        {
            base.OnFocusIn(actionArgs);
            // Touch placement is turned off while the menu has focus so taps do not reach the
            // level beneath. OnFocusOut turns it back on. The null check covers screens that have
            // no placement manager.
            global::Game.Placements.TouchPlacementManager tpm = global::Game.Placements.TouchPlacementManager.GlobalInstance;
            if (tpm != null)
            {
                tpm.Disable();
            }
            // Both sound buttons refresh their frames on every focus, so they match any setting
            // changed while the menu was hidden.
            this.btnSound.UpdateSoundFrame();
            this.btnMusic.UpdateSoundFrame();
            global::Game.GameController gameController = global::Game.GameController.sk;
            if (global::Game.GameController.Context == global::Game.GameController.GameContext.InNarrative)
            {
                global::Game.Scripts.Narrative.Visit visit = gameController.NarrativeManager.LatestVisitDisplayed;
                if (visit != null)
                {
                    // ShowAccessPoint is deferred by one frame and started through Runner. It
                    // reads the latest visit again itself, so this check only avoids scheduling
                    // work when there is no visit.
                    this.WaitAFrame(() => this.ShowAccessPoint()).Runner();
                }
            }
            else
            {
                // This subscription pairs with the unsubscription in OnFocusOut. CheckConditions
                // runs straight away, so a condition that is already met fires the handler during
                // focus-in.
                this.questProgress.OnConditionFulfilled += this.PauseMenu_OnLevelConditionFulfilled;
                this.questProgress.CheckConditions();
            }
        }
        
        private async void ShowAccessPoint()
        {
            global::Game.GameController gameController = global::Game.GameController.sk;
            // The visit is read again because a frame has passed since OnFocusIn checked it, and
            // it may now be null.
            global::Game.Scripts.Narrative.Visit visit = gameController.NarrativeManager.LatestVisitDisplayed;
            if (visit != null)
            {
                // Only a visit whose status is Pass gets an access point. Any other status leaves
                // the quest progress as it is, with no condition listener attached.
                if (visit.Status == global::Game.Scripts.Narrative.Visit.Conditions.Pass)
                {
                    global::UserInterface.Quests.NarrativeQuest nQuest = await global::UserInterface.Quests.NarrativeQuest.st(visit.VisitedLocation, true);
                    this.questProgress.EnableButton();
                    // The point is moved into the first child of questProgress, so it is laid out
                    // and shown with the progress panel.
                    nQuest.ssPoint.Reparent(this.questProgress.GetChildAt(0));
                    nQuest.ssPoint.Col = 18;
                    nQuest.ssPoint.Row = 16;
                    // The lambda captures this call's visit. A later tap therefore reschedules the
                    // visit shown now, even if LatestVisitDisplayed has changed since.
                    nQuest.ssPoint.OnTouchTap += (object ssPointSender, global::Ixtarex.Engine.UI.Flash.Display.TouchEventArgs ssPointEventArgs) => gameController.NarrativeManager.RescheduleTouchedVisit(visit);
                    this.questProgress.OnConditionFulfilled += this.PauseMenu_OnLevelConditionFulfilled;
                    this.questProgress.CheckConditions();
                }
            }
        }
        
        public override void OnFocusOut(global::Ixtarex.Engine.UI.Controls.ViewsStackActionArgs<global::Ixtarex.Engine.UI.Controls.Menu> actionArgs)
        {
            base.OnFocusOut(actionArgs);
            global::Game.Placements.TouchPlacementManager tpm = global::Game.Placements.TouchPlacementManager.GlobalInstance;
            if (tpm != null)
            {
                tpm.Enable();
            }
            // rt is set to null after disposal, so a later OnAddedToStage or a second focus-out
            // does not dispose it again.
            if (this.questProgress.rt != null)
            {
                this.questProgress.rt.Dispose();
                this.questProgress.rt = null;
            }
            this.questProgress.OnConditionFulfilled -= this.PauseMenu_OnLevelConditionFulfilled;
            this.questProgress.ss = false;
        }
        
        /// <summary>
        /// A fulfilled condition runs the focus-out cleanup with null arguments. This re-enables
        /// placement and detaches this handler, but the menu stays on the stage because Close is
        /// not called.
        /// </summary>
        private void PauseMenu_OnLevelConditionFulfilled(global::Game.LevelEnd.LevelEndSequence sequence)
        {
            this.OnFocusOut(null);
        }
        
        protected override void OnResize(object sender, System.EventArgs e)
        {
            base.OnResize(sender, e);
            global::UserInterface.Components.ResolutionHelper.PositionFullscreen(this);
            // The background is sized from the menu's X and the full stage height after fullscreen
            // positioning. It is then reset to row 0, column 0.
            this.bg.SetSizeInPixels((int)this.X, (int)this.stage.StageHeight, 2, false);
            this.bg.Row = 0;
            this.bg.Col = 0;
            this.bg.Reparent(this);
            this.questProgress.Reparent(this);
        }
        
        private void BtnClose_TouchTap(object sender, global::Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            this.Close();
        }
        
        /// <summary>
        /// Give-up goes to the AREnd instance when one exists and to the RListEnd instance
        /// otherwise. The menu closes in both cases.
        /// </summary>
        private void BtnLeave_TouchTap(object sender, global::Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (global::UserInterface.Ingame.AREnd.instance != null)
            {
                global::UserInterface.Ingame.AREnd.instance.GiveUp();
            }
            else
            {
                global::UserInterface.Ingame.RListEnd.instance.GiveUp();
            }
            this.Close();
        }
        
        private void ReEnableSounds()
        {
            global::Game.GameController gameController = global::Game.GameController.sk;
            // Sounds are only switched back on when the sound option is enabled. This method never
            // sets IsAllSoundsDisabled to true.
            if (global::Game.IPhoneSettings.n.OptionSoundEnabled)
            {
                gameController.SoundServer.IsAllSoundsDisabled = false;
            }
        }
        
        protected override void OnRemovedFromStage(object sender, System.EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);
        }
        
        private void Close()
        {
            // Removal by rightScreenStackId happens only while attached to a stage. Closing a menu
            // that is already detached does nothing.
            if (this.stage != null)
            {
                this.stage.RemoveScreen(this.rightScreenStackId);
            }
        }
        
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
