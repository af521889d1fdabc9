/*
 * Declares a UIButton subclass with no members, so it behaves exactly as the base button.
 */
using Game.Components;
using UserInterface.Components;
using Ixtarex.Engine.Input;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;

namespace UserInterface.Buttons
{
    public class ButtonNarrativeSkip : UIButton
    {
    }
}
