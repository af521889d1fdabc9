/*
 * A lottery-wheel button that exposes a background and a notification icon clip and adds no
 * behaviour to the base button.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using Color = Ixtarex.Engine.Color;

namespace UserInterface.MovieClips
{
    public class ButtonLotteryWheel : UIButton
    {
        public MovieClip bg;
        public MovieClip iconNotification;
    }
}
