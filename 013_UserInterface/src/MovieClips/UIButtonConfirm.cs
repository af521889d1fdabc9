using System.Collections.Generic;
using Ixtarex.Aspects;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    /// <summary>
    /// Confirm button of the conflict panels; its users only listen to the taps it has from UIButton.
    /// </summary>
    public class UIButtonConfirm : UIButton, IFastAccess
    {
        #region IFastAccess
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            FastAccess.SetFastValue<UIButtonConfirm>(__FastAccessMap, this, token, level, value);
        }
        #endregion
    }
}
