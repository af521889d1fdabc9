/*
 * A UIButton that toggles the campaign cheat_mode flag through a press-and-hold gesture. Holding
 * the button arms it by listening to touch end and touch move on the whole stage. Releasing then
 * flips the flag, reports the new value to analytics and executes a click event. Moving the same
 * touch outside the button disarms it and sends the button to its "Out" state instead.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Commands;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Buttons
{
    public class ButtonCheat : UIButton
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ButtonCheat()
        {
            TouchHold += ButtonCheat_TouchHold;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ButtonCheat_TouchHold(object sender, TouchEventArgs touchEvent)
        {
            ExecuteEvent = null;
            HitRect = 0;
            // The hold handler removes itself, and nothing in this class adds it back, so this
            // instance arms at most once.
            TouchHold -= ButtonCheat_TouchHold;
            Stage.TouchEnd += Stage_TouchEnd;
            Stage.TouchMove += Stage_TouchMove;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Stage_TouchEnd(object sender, TouchEventArgs touchEvent)
        {
            Stage.TouchEnd -= Stage_TouchEnd;
            Stage.TouchMove -= Stage_TouchMove;
            
            
            Game.CampaignInfo.cheat_mode = !Game.CampaignInfo.cheat_mode;
            
            // Runs after the toggle, so the tracked menu name is CheatModeOn or CheatModeOff for
            // the new value.
            Game.Services.Analytics.TrackMenu("CheatMode" + (Game.CampaignInfo.cheat_mode ? "On" : "Off"));
            Execute(new ButtonClickEvent());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Stage_TouchMove(object sender, TouchEventArgs touchEvent)
        {
            // Only the touch that started the hold can cancel it; moves of other touch points are
            // ignored.
            bool sameTouch = touchEvent.TouchPointID == this.touchPointID;
            bool insideButton = this.hitTestPointEx(new Point(touchEvent.LocalX, touchEvent.LocalY));

            if(sameTouch && !insideButton)
            {
                Stage.TouchEnd -= Stage_TouchEnd;
                Stage.TouchMove -= Stage_TouchMove;
                this.DispatchAction(FastAccessAdapter.gotoState("Out".GetFastToken()));
            }
        }
    }
}
