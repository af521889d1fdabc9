/*
 * Declares a text field type for the skill-ready tooltip and a HUD skill button that exposes it
 * with its background.
 */
using UserInterface.Components;

namespace UserInterface.MovieClips
{
	public class SkillDisplayReady : UITextField
	{
	}

	public class IngameHUDSkillButton : UIButton
	{
		public IngameHUDSkillButtonAnim bg;
		public SkillDisplayReady skillReadyTooltip;
	}
}
