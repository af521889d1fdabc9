/*
 * A two-position switch drawn as a movie clip with labelled frames. Setting IsThisOn stores the
 * value and jumps to the "on" or "off" frame. A tap plays "change" or "change1", depending on the
 * stored value, and then flips it. Enabled only plays the "enable" or "disable" frame and leaves
 * the on/off value unchanged.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace UserInterface.Components
{
    public class UISwitch : MovieClip
    {
        private const string frameOn = "on";
        private const string frameOff = "off";

        private bool _IsThisOn = false;

        public bool IsThisOn
        {
            set 
            {
                _IsThisOn = value;
                
                // Setting the value plays from the labelled frame for that value, not the
                // transition frames used by a tap.
                if(value) GotoAndPlay(frameOn);
                else GotoAndPlay(frameOff);
            }
        }

        public UISwitch() 
        {
            TouchTap += UISwitch_TouchTap;
        }

        public bool Enabled
        {
            set 
            {
                if (value) GotoAndPlay("enable");
                else GotoAndPlay("disable");
            }
        }

        void UISwitch_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // The stored value decides which animation plays: "change" when going from off to on,
            // "change1" from on to off.
            if (!_IsThisOn)
            {
                GotoAndPlay("change");
            }
            else
            {
                GotoAndPlay("change1");
            }

            // Flipped after the animation starts, so the next tap plays the opposite transition.
            _IsThisOn = !_IsThisOn;
        }
    }
}
