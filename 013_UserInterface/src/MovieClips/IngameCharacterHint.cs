/*
 * Builds a hint MovieClip whose content is fixed at construction: a flag for merging two powerups
 * and string ids for the right text-or-icon, the left icon and the result icon, all kept in
 * private fields. It exposes a text field and three icon clips through FastAccess and has handlers
 * for joining the stage and for loaded icons.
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


	using UserInterface.Components;

	public class IngameCharacterHint : MovieClip
	{
		[FastAccess]
		public Textfield textAmount;

		[FastAccess]
		public MovieClip icon0;

		[FastAccess]
		public MovieClip icon1;

		[FastAccess]
		public MovieClip iconResult;

		bool isMergingTwoPowerups;
		string textOrIconRightId;
		string iconLeftId;
		string iconResultId;

		public IngameCharacterHint(bool IsMergingTwoPowerups, string TextOrIconRightId, string IconLeftId, string IconResultId)
			: base()
		{
			this.isMergingTwoPowerups = IsMergingTwoPowerups;
			this.textOrIconRightId = TextOrIconRightId;
			this.iconLeftId = IconLeftId;
			this.iconResultId = IconResultId;
		}

		void IngameCharacterHint_AddedToStage(object sender, EventArgs e)
		{
		}

		void ShowHintIcon(object o)
		{
		}

		void HintIconsLoaded(object obj)
		{
		}
	}
}
