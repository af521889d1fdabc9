/*
 * A UIButton with a bg clip, an IsDisabled flag and a showValue integer. SetButtonState stops bg
 * on the frame named after the enum member, so States.Grey stops it on "Grey".
 */
using Game;
using Ixtarex.Aspects;
using Game.Components;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Display;

using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Collections;
using Ixtarex.Engine.Input;
using Game.Utils;

namespace UserInterface.Buttons
{
    public class ButtonStart :  Components.UIButton
    {
		public MovieClip bg;
		public bool IsDisabled = false;
		
		public enum States
		{
			Normal,
			Hard,
			Blue,
			Grey,
		}

		public void SetButtonState(States state){
			this.bg.gotoAndStop (state.ToString ());
		}
		public int showValue=0;
    }
}
