/*
 * A UITextField subtype, referenced by its full namespace, that adds only the IFastAccess static
 * map and explicit setter.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;

namespace UserInterface.MovieClips
{
    public class TextButtonAgeGateNumber : UserInterface.Components.UITextField, IFastAccess
    {
        #region IFastAccess
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
