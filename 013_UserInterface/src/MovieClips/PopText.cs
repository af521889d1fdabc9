/*
 * Declares a pop-up text control that carries a TextPopText field and is built from a label ID and
 * a level.
 */
using System;

using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Components;

namespace UserInterface.MovieClips
{
	internal class TextPopText : UITextField
	{
	}

	internal class PopText : Control
	{
		public TextPopText textPop;

		public PopText(string labelID, int level)
		{
		}

		#region Private Methods
		private void RemoveThis(MovieClip movie)
		{
		}

		private void PopText_AddedToStage(object sender, EventArgs e)
		{
		}
		#endregion
	}
}
