/*
 * Declares UITimer as a UITextField subclass with an empty constructor and no members of its own.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Graphics;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
	public class UITimer : UITextField
	{
		public UITimer()
		{
		}
	}
}
