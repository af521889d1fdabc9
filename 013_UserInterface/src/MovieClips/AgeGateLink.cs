/*
 * A UITextField subtype with its own touch-tap handler; AgeGateGenderPanel holds four of these for
 * its policy and terms links.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    public class AgeGateLink : UITextField, IFastAccess
    {
        private void AgeGateLink_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        #region IFastAccess
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
