/*
 * Declares a tooltip Control with a bubble clip and a UITextField description. textDesc uses new
 * to hide an inherited member of that name, and Hide overrides the base version.
 */
namespace UserInterface.MovieClips
{
	using System;
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using Game;
	using Game.Scripts;
	using UserInterface.Components;

	public class IngameCharacterTooltip : Control
	{
		[FastAccess]
		public MovieClip bubble;
		
		[FastAccess]
		public new UITextField textDesc;

		public IngameCharacterTooltip()
		{
		}

		void IngameCharacterTooltip_AddedToStage(object sender, EventArgs e)
		{
		}


		public override void Hide()
		{
		}

		void IconsLoaded(object x)
		{
		}
	}
}
