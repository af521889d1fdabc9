/*
 * Declares a UIButton with one public icon clip and a SetOnlineStatus method taking a bool.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;
using UserInterface.Components;

namespace UserInterface.Buttons
{
    public class ButtonSettings : UIButton, IFastAccess
    {
        public MovieClip icon;

        public void SetOnlineStatus(bool isOnline)
        {
        }
    }
}
