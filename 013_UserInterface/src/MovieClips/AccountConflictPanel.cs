/*
 * Declares the children of the panel that settles an account conflict. It has a header and summary
 * text fields for characters, level and gold, plus an SC icon and bottom text. Two
 * AccountConflictAccount cards sit on the left and right, with confirm, hold-to-confirm and close
 * buttons.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI;

namespace UserInterface.MovieClips
{
    public class AccountConflictPanel : Control, IFastAccess
    {
        public UITextField header;
        public Textfield textCharacters;
        public Textfield textCharactersAmount;
        public Textfield textLevel;
        public Textfield textLevelAmount;
        public Textfield textGoldAmount;
        public MovieClip iconSC;
        public Textfield textBottom;

        /// <summary>
        /// Both sides use the same card type, so any field added to AccountConflictAccount appears
        /// on both cards.
        /// </summary>
        public AccountConflictAccount panelLeft;
        public AccountConflictAccount panelRight;
        public UIButton btnConfirm;
        /// <summary>
        /// A UIButtonConfirm, a different type from the plain UIButton in btnConfirm.
        /// </summary>
        public UIButtonConfirm btnConfirmHold;
        public UIButton btnClose;
        public MovieClip panel;

        #region IFastAccess
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
