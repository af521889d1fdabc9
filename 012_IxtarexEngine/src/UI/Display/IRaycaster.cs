using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Display
{
	/// <summary>
	/// Finds what lies under a point of a stage; SWFComponent hands it the stage it makes.
	/// </summary>
	public interface IRaycaster
	{
		void SetStage(Stage stage);
	}
}
