/*
 * Declares a shop menu with a background clip. The handler for being added to stage calls Close,
 * so the panel closes as soon as it lands on stage.
 */
using Game.Characters;
using Game.Components;
using Game.Items;
using Game.Scripts;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using UserInterface.Components;
using static Ixtarex.Engine.UI.Animation.SimpleTweenEx;


namespace UserInterface.MovieClips
{
	public class ShopPanel : UIMenu
	{
		public MovieClip bg;

		#region Public Methods

		public ShopPanel()
		{
		}

		#endregion
		#region Private Methods

		private void ShopPanel_AddedToStage(object sender, EventArgs e)
		{
			Close();
		}

		private void Close()
		{
		}

		#endregion
	}
}
