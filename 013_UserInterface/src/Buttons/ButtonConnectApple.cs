/*
 * Declares a UIButton holding two public icon clips, iconAppleBig and iconAppleSmall, and three
 * parameterless public methods that return nothing.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;
using UserInterface.Components;

namespace UserInterface.Buttons
{
    public class ButtonConnectApple : UIButton, IFastAccess
    {
        public MovieClip iconAppleBig;
        public MovieClip iconAppleSmall;

        public void SetDisconnectLabel()
        {
        }

        public void SetConnectLabel()
        {
        }

        public void SetIconBig()
        {
        }
    }
}
