/*
 * A CheckBox subtype that AgeGateGenderPanel uses for its male and female buttons; it adds only
 * the IFastAccess members.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.MovieClips
{
    public class AgeGateCheckBox : CheckBox, IFastAccess
    {
        #region IFastAccess
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
