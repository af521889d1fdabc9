/*
 * Declares the child display objects of one account card in the account-conflict choice. It holds
 * text fields for the account's type, level, SC amount, characters and version, plus a select
 * button, a tick icon and a backing panel. AccountConflictPanel holds two of these cards, one on
 * each side.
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
    using TouchEventArgs = Ixtarex.Engine.UI.Flash.Display.TouchEventArgs;

    public class AccountConflictAccount : Control, IFastAccess
    {
        public Textfield textType;
        public Textfield textLevel;
        public Textfield textSCAmount;
        public Textfield textCharacters;
        public Textfield textCharactersAmount;
        public Textfield textLevelAmount;
        public UIButton btnSelect;
        public MovieClip iconTick;
        public Textfield textVersion;
        public MovieClip panel;

        #region IFastAccess
        /// <summary>
        /// The map is static, so every card shares one FastTokenKey-to-int table, next to the
        /// explicit IFastAccess.SetFastValue below.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
