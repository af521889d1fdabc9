namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// An object that can be dragged to a drop target.
	/// </summary>
	public interface IDraggable
	{
		void BeginDragDrop(TouchEventArgs touchEvent, object data);

		void EndDragDrop();
	}
}
