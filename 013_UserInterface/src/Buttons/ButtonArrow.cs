/*
 * Declares a button type that adds no members to UIButton and implements IFastAccess.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Ixtarex.Aspects;

namespace UserInterface.Buttons
{
    public class ButtonArrow : UIButton, IFastAccess
    {
    }
}
