/*
 * Declares IconSkillSmall as a subclass of IconSkill with a parameterless constructor.
 */
namespace UserInterface.MovieClips
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI.Controls;
	using Game;
	using Game.Scripts;

	public class IconSkillSmall : IconSkill
	{
		public IconSkillSmall()
		{
		}
	}
}
