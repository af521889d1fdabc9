/*
 * Shows a choice between this device's account and another profile's account for the pending
 * Game.Online.AccountConflict given to the constructor. Once the screen is on the stage, tapping a
 * side's select button moves the tick there and records the choice in isLocalSelected, starting
 * with this device's side. Confirm turns that flag into an AccountLinker choice passed to Resolve,
 * while close calls Cancel; either way the screen then removes itself. Child display objects
 * arrive by numeric token through IFastAccess.SetFastValue, so panel must be set before
 * OnAddedToStage dereferences it.
 */
using System;
using System.Collections.Generic;
using Game.Components;
using Game.Online;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Game.Utils;
using UserInterface.Components;
using UserInterface.MovieClips;

namespace UserInterface.Screens
{
    public class AccountConflict : UIMenu, IFastAccess
    {
        //--------------------------------------------------------------------------------
        public AccountConflictPanel panel;
        public TemplateBg bg;
        public Textfield textTitle;
        public Textfield textDesc;
        /// <summary>
        /// True while this device's side is ticked; OnSelectVersion is the only writer, and confirm
        /// reads its negation as keepOther.
        /// </summary>
        private bool isLocalSelected;
        /// <summary>
        /// The conflict this screen ends, through Resolve on confirm or Cancel on close.
        /// </summary>
        private readonly Game.Online.AccountConflict accountConflict;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        //--------------------------------------------------------------------------------
        public AccountConflict(Game.Online.AccountConflict accountConflict)
        {
            this.accountConflict = accountConflict;
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// The left account is this device's, the right one the other profile's; this device's is
        /// selected first.
        /// </summary>
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            // Each side's select button ticks that side: the left one passes true for this device,
            // the right one passes false.
            panel.panelLeft.btnSelect.TouchTap += (button, touch) => OnSelectVersion(true);
            panel.panelRight.btnSelect.TouchTap += (button, touch) => OnSelectVersion(false);
            panel.btnConfirm.TouchTap += BtnConfirm_TouchTap;
            panel.btnClose.TouchTap += BtnClose_TouchTap;
            // Ticking this device's side up front gives confirm a defined choice even if no select
            // button is ever tapped.
            OnSelectVersion(true);
        }

        //--------------------------------------------------------------------------------
        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);
            panel.btnConfirm.TouchTap -= BtnConfirm_TouchTap;
            panel.btnClose.TouchTap -= BtnClose_TouchTap;
        }

        //--------------------------------------------------------------------------------
        private void BtnConfirm_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Example: with the left panel ticked, isLocalSelected is true, so keepOther is false
            // and OnChoiceSelected resolves with MergeLocal.
            OnChoiceSelected(!isLocalSelected);
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Closing chooses nothing: the conflict is cancelled.
        /// </summary>
        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            accountConflict.Cancel();
            // Cancel runs before KillMySelf, so the conflict is settled before the screen goes
            // away.
            KillMySelf();
        }

        //--------------------------------------------------------------------------------
        private void AlignBottomButtons()
        {
        }

        //--------------------------------------------------------------------------------
        private void SetupPanel(AccountConflictAccount panel, string name, bool isLocal, long goldAmount, int characterCount, int level)
        {
        }

        //--------------------------------------------------------------------------------
        private void ShowRemoveAccount()
        {
        }

        //--------------------------------------------------------------------------------
        private void OnRemoveAccountConfirm(object sender, TouchEventArgs touchEvent)
        {
        }

        //--------------------------------------------------------------------------------
        private void OnSelectVersion(bool isLocalSelected)
        {
            // Both ticks are set from the same flag with opposite values, so exactly one side
            // shows a tick at a time.
            this.isLocalSelected = isLocalSelected;
            panel.panelLeft.iconTick.Visible = isLocalSelected;
            panel.panelRight.iconTick.Visible = !isLocalSelected;
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Keeping the other profile switches to it when the conflict is a switch, else merges into
        /// it; keeping this device's merges the other into it. The screen then closes.
        /// </summary>
        private void OnChoiceSelected(bool keepOther)
        {
            accountConflict.Resolve(!keepOther ? AccountLinker.EAccountLinkerChoice.MergeLocal
                : accountConflict.Info.conflictMode == AccountLinker.ESNSConflictMode.Switch ? AccountLinker.EAccountLinkerChoice.SwitchRemote
                : AccountLinker.EAccountLinkerChoice.MergeRemote);
            // The screen removes itself only after Resolve has returned.
            KillMySelf();
        }

        //Auto generated code
        /// <summary>
        ///	Sets the value of a fast access field.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Each token picks one field and casts the value to that field's type, so a value of
            // another type throws InvalidCastException; an unknown token falls to default and is
            // ignored.
            switch (token)
            {
                case 19124:
                    this.textDesc = ((Textfield)value);
                    return;
                case 19203:
                    this.textTitle = ((Textfield)value);
                    return;
                case 19217:
                    this.bg = ((TemplateBg)value);
                    return;
                case 19513:
                    this.panel = ((AccountConflictPanel)value);
                    return;
                case 19202:
                    {
                        // Name takes a string as is, or a long converted with ToString. A null
                        // value reaches the final cast and sets Name to null, while any other type
                        // throws InvalidCastException there.
                        string text = value as string;
                        if (text != null)
                        {
                            this.Name = text;
                            return;
                        }
                        if (value is long)
                        {
                            this.Name = ((long)value).ToString();
                            return;
                        }
                        this.Name = (string)value;
                        return;
                    }
                default:
                    return;
            }
        }
    }
}
