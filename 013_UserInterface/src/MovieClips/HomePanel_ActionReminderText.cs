/*
 * Declares a text field type that adds no members to UITextField, and its parameterless
 * constructor adds nothing.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.Utils;
using Ixtarex.Engine.UI;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
	[RuntimeExecutable("UserInterface.MovieClips", "HomePanel_ActionReminderText")]
	public class HomePanel_ActionReminderText : UserInterface.Components.UITextField
	{
		public HomePanel_ActionReminderText()
		{
		}
	}
}
