/*
 * Declares BgPanel as a Control subclass with a parameterless constructor and a protected handler
 * taking the standard sender and EventArgs pair.
 */
namespace UserInterface.MovieClips
{
	using System;

	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Ixtarex.Util;

	using Game;
	using Game.Scripts;

	public class BgPanel : Control
	{
		public BgPanel()
		{
		}

		protected void BgPanel_AddedToStage(object sender, EventArgs e)
		{
		}
	}
}
