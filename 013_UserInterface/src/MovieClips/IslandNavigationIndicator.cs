/*
 * Stores whether the indicator is the next one, passed to the constructor, in the IsNext field.
 * When added to the stage, the indicator stops its animation while root.IsFTUE is true and plays
 * it otherwise.
 */
namespace UserInterface.MovieClips
{
	using System;
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI.Controls;

	using UserInterface.Components;

	using Game;
	using Game.Scripts;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;

	using UserInterface;

	public class IslandNavigationIndicator : UITextField
	{
		private bool IsNext;

		public IslandNavigationIndicator(bool IsNext)
		{
			this.IsNext = IsNext;
		}

		void IslandNavigationIndicator_AddedToStage(object sender, EventArgs e)
		{
			if(root.IsFTUE)
				Stop();
			else
				Play();
		}

		void IslandNavigationIndicator_TouchTap(object sender, TouchEventArgs touchEvent)
		{
		}
	}
}
