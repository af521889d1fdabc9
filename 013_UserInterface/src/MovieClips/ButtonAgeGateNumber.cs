/*
 * A UIButton subtype for the age-gate number buttons that adds nothing beyond the IFastAccess
 * static map and setter.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    public class ButtonAgeGateNumber : UIButton, IFastAccess
    {
        #region IFastAccess
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
