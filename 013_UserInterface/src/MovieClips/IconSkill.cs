/*
 * Declares IconSkill, a Control subclass that IconSkillSmall derives from.
 */
namespace UserInterface.MovieClips
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI.Controls;
	using Game;
	using Game.Scripts;

	public class IconSkill : Control
	{
		public IconSkill()
		{
		}
	}
}
