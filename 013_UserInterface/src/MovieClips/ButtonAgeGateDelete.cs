/*
 * A UIButton subtype, named with its full namespace since only UserInterface.Screens is imported;
 * it adds only the IFastAccess members.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using UserInterface.Screens;

namespace UserInterface.MovieClips
{
    public class ButtonAgeGateDelete : UserInterface.Components.UIButton, IFastAccess
    {
        #region IFastAccess
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
