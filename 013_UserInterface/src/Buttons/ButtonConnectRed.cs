/*
 * Declares a UIButton with one public icon clip per provider and a nested enum naming the three
 * providers.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;
using UserInterface.Components;

namespace UserInterface.Buttons
{
    public class ButtonConnectRed : UIButton, IFastAccess
    {
        /// <summary>
        /// Members take the default values 0, 1 and 2 in declaration order.
        /// </summary>
        public enum ButtonConnectType
        {
            Google,
            Microsoft,
            Apple
        }

        public MovieClip iconGoogle;
        public MovieClip iconMicrosoft;
        public MovieClip iconApple;

        public void UpdateType()
        {
        }
    }
}
