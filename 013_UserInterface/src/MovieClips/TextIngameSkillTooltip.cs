/*
 * Declares a UITextField subclass with only a parameterless constructor.
 */
namespace UserInterface.MovieClips
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI.Controls;

	using UserInterface.Components;

	public class TextIngameSkillTooltip : UITextField
	{
		public TextIngameSkillTooltip()
		{
		}
	}
}
