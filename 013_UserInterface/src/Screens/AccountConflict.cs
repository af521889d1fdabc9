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
        /// OnSelectVersion has a parameter with the same name, so inside that method the field must
        /// be reached through this.
        /// </summary>
        private bool isLocalSelected;
        /// <summary>
        /// The full name Game.Online.AccountConflict is required because this screen class has the
        /// same name.
        /// </summary>
        private readonly Game.Online.AccountConflict accountConflict;
        /// <summary>
        /// Static, so one map is shared by all AccountConflict screens.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        //--------------------------------------------------------------------------------
        public AccountConflict(Game.Online.AccountConflict accountConflict)
        {
        }

        //--------------------------------------------------------------------------------
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
        }

        //--------------------------------------------------------------------------------
        private void BtnConfirm_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        //--------------------------------------------------------------------------------
        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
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
        }

        //--------------------------------------------------------------------------------
        private void OnChoiceSelected(bool keepOther)
        {
        }

        //Auto generated code
        /// <summary>
        ///	Sets the value of a fast access field.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Each known token sets exactly one field, and unknown tokens are ignored. level is
            // not read. A value of the wrong type throws InvalidCastException at the cast.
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
                // Name accepts a string as is and converts a long with ToString, e.g. 42L gives
                // "42". A null value leaves Name null, and any other type throws
                // InvalidCastException.
                case 19202:
                    {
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
