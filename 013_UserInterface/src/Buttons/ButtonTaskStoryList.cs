using Ixtarex.Collections;
using Ixtarex.Engine.UI.Controls;

using UserInterface.Dialogs;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Game.DataTables;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.VFX;
using Game.Configuration;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.CaptainPlanet.Collections;
using Ixtarex.Engine.Input;
using Game.Utils;
using Ixtarex.Engine.UI.Components.Button;
using Ixtarex.Aspects;
using Game.Managers;
using Game.Components;
using Game.Managers.Payments.Editor;

namespace UserInterface.Buttons
{
    public class ButtonTaskStoryList :  Components.UIButton
    {        
		/// <summary>
		/// The class never sets this clip, so it stays null until something outside assigns it.
		/// </summary>
		public MovieClip iconNotification;
    }
}
