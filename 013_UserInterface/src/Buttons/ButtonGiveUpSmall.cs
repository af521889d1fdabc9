/*
 * Declares a subclass of ButtonGiveUp that keeps its clips, text field and Init unchanged.
 */
using Game.DataTables;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;
using UserInterface.Components;

namespace UserInterface.Buttons
{
    public class ButtonGiveUpSmall : ButtonGiveUp, IFastAccess
    {
    }
}
