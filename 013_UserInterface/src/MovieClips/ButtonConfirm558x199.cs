/*
 * A UIButtonConfirm subtype, the same base type as AccountConflictPanel.btnConfirmHold, that adds
 * only the static IFastAccess map and explicit setter.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.MovieClips
{
    using TouchEventArgs = Ixtarex.Engine.UI.Flash.Display.TouchEventArgs;

    public class ButtonConfirm558x199 : UIButtonConfirm, IFastAccess
    {
        #region IFastAccess
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
