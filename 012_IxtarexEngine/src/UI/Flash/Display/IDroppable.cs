namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// An object that a dragged object can be dropped on.
	/// </summary>
	public interface IDroppable
	{
		void OnDragEnter(DragEventArgs e);

		void OnDragLeave(DragEventArgs e);

		void OnDragOver(DragEventArgs e);

		void OnDragDrop(DragEventArgs e);

		void OnDragCancel(DragEventArgs e);
	}
}
