using System;
using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The terms of use, asked before the player's data is handled: the screen that opened it
    /// hears the answer through onYes and onNo.
    /// </summary>
    public class GobbleTermsOfUsePopup : UIMenu
    {
        public Action onYes;
        public Action onNo;
    }
}
