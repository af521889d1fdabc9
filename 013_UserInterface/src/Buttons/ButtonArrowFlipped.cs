/*
 * Declares a subclass of ButtonArrow with no members of its own, implementing IFastAccess.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;

namespace UserInterface.Buttons
{
    public class ButtonArrowFlipped : ButtonArrow, IFastAccess
    {
    }
}
