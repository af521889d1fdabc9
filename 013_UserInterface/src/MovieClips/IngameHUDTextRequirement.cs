/*
 * Declares the UITextField subclass used as IngameHUDRequirement's text requirement field.
 */
namespace UserInterface.MovieClips
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI.Controls;

	using UserInterface.Components;

	public class IngameHUDTextRequirement : UITextField
	{
		public IngameHUDTextRequirement()
		{
		}
	}
}
