/*
 * Declares a MovieClip panel with a bg child clip, a constructor chaining to the MovieClip base
 * and a private stage handler.
 */
namespace UserInterface.MovieClips
{
	using System;
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using Game;
	using Game.Scripts;

	public class MainMenuPanel : MovieClip
	{
		[FastAccess]
		public MovieClip bg;

		public MainMenuPanel()
			: base()
		{
		}

		private void MainMenuPanel_AddedToStage(object sender, EventArgs e)
		{
		}
	}
}
