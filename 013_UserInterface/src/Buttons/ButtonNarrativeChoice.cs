/*
 * Declares a subclass of UIButtonBuy with no members of its own, so all of its behavior comes from
 * UIButtonBuy.
 */
using Ixtarex.Collections;

using Ixtarex.Aspects;

using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;

using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Game.Components;
using Game.DataTables;
using UserInterface.Components;

namespace UserInterface.Buttons
{
    public class ButtonNarrativeChoice : UIButtonBuy
    {
    }
}
