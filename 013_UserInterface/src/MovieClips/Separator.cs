/*
 * Declares a separator clip with a public text field and a private extra-line field, built from
 * separator text and an optional extra line.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.CaptainPlanet;

using UserInterface.Components;
using Game.Levels;

namespace UserInterface.MovieClips
{
#pragma warning disable 0169
	public class Separator : MovieClip
	{
		public Textfield tf;
		Textfield textExtra;

		public Separator(string separatorText, string extraLine = null)
		{
		}
	}
	#pragma warning restore 0169
}
