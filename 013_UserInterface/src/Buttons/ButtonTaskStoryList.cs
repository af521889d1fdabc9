/*
 * A UIButton that exposes an iconNotification movie clip as a public field; the class itself adds
 * no logic or handlers.
 */
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Controls;

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Game.DataTables;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.Input;
using Game.Utils;
using Ixtarex.Aspects;
using Game.Components;

namespace UserInterface.Buttons
{
    public class ButtonTaskStoryList :  Components.UIButton
    {        
		public MovieClip iconNotification;
    }
}
