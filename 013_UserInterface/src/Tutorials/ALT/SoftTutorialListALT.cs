/*
 * Builds a list of booters once, in the static constructor. Its one entry ties the played-powerups
 * preference to a factory for PowerupTutorialALT, so the tutorial itself is built only when that
 * factory runs.
 */
using System.Collections.Generic;
using Game.Tutorials;
using UserInterface.Tutorials;
using UserInterface.Tutorials.ALT;

namespace UserInterface.Tutorials.ALT
{
    internal static class SoftTutorialListALT
    {
        #region Field Declarations

        internal static readonly List<Booter> kBooters;
        #endregion

        #region Constructor

        static SoftTutorialListALT()
        {
            kBooters = new List<Booter>();
            
            // powerups
            kBooters.Add(new Booter(userPref: EBooleanUserPref.PlayedSoft_Powerups_Tutorial, firstGoTypesToPlay: true, booterFunc: () => { return new PowerupTutorialALT(); }));
        }
        #endregion
    }
}
