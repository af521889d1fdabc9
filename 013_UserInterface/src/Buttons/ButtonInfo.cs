/*
 * Declares a button type that adds no members to UIButton and implements IFastAccess.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;
using UserInterface.Components;

namespace UserInterface.Buttons
{
    public class ButtonInfo : UIButton, IFastAccess
    {
    }
}
