/*
 * Declares a UITextField subclass with no members of its own, and its parameterless constructor
 * adds nothing to the base construction.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.Utils;
using UserInterface.Components;
using Game.Characters;
using Game.DataTables;
using Game.Utils;
using Game;
using static Ixtarex.Engine.Resources;

namespace UserInterface.MovieClips
{
	[RuntimeExecutable("UserInterface.MovieClips", "TextEventButtonScoreAnimation")]
	public class TextEventButtonScoreAnimation : UserInterface.Components.UITextField
	{
		public TextEventButtonScoreAnimation()
		{
		}
	}
}
