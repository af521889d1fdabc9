using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.Utils;
using Game.Views.Home.Events;
using Game.Views.Home.Events.Concretes;
using UserInterface.Components;
using Ixtarex.Collections.Grids;
using Game.Characters;
using Game.Skins;
using Game.DataTables;
using Game.PlayerProfiles;
using Game.Utils;
using Game;
using Ixtarex.Engine.Resources;

namespace UserInterface.MovieClips
{
	/// <summary>
	/// A text field type with no behavior of its own, registered under its own name rather than
	/// "MovieClip".
	/// </summary>
	[RuntimeExecutable("UserInterface.MovieClips", "TextEventButtonScoreAnimation")]
	public class TextEventButtonScoreAnimation : UserInterface.Components.UITextField
	{
		public TextEventButtonScoreAnimation()
		{
		}
	}
}
