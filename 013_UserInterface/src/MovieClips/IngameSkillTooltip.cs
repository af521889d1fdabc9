/*
 * Extends IngameCharacterTooltip with an iconSkill clip, keeping the base's bubble and textDesc
 * fields and its Hide override, and adds its own stage handler.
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

	public class IngameSkillTooltip : IngameCharacterTooltip
	{
		[FastAccess]
		public MovieClip iconSkill;

		public IngameSkillTooltip()
		{
		}

		private void IngameSkillTooltip_AddedToStage(object sender, EventArgs e)
		{
		}
	}
}
