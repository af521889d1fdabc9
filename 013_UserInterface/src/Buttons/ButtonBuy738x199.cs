/*
 * Declares a button type that adds no members to UIButtonBuy and implements IFastAccess.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;
using UserInterface.Components;

namespace UserInterface.Buttons
{
    public class ButtonBuy738x199 : UIButtonBuy, IFastAccess
    {
    }
}
