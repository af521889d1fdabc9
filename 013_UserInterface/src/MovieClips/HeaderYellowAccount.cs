/*
 * Extends HeaderYellow with one IconProfile child, iconProfile, from Game.Components; all other
 * behaviour comes from the base class.
 */
using System.Collections.Generic;
using Game.Components;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Screens;

namespace UserInterface.MovieClips
{
    public class HeaderYellowAccount : HeaderYellow, IFastAccess
    {
        public IconProfile iconProfile;

        #region IFastAccess
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
