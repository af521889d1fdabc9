/*
 * A VIP button that inherits the DLC button's ribbon handling and adds nothing of its own.
 */
using Game;
using Ixtarex.Engine.UI.Data;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Buttons;
using Color = Ixtarex.Engine.Color;
using Game.Components;

namespace UserInterface.MovieClips
{
    public class ButtonVip : ButtonDLC
    {
    }
}
