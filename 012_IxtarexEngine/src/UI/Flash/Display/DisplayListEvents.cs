namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// The changes a container reports: a child added or removed, or the container itself joining or
	/// leaving the stage.
	/// </summary>
	public enum DisplayListEvents
	{
		Added,
		Removed,
		AddedToStage,
		RemovedFromStage,
	}
}
