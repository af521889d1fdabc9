/*
 * Declares the handler type that takes a sender and its drag event.
 */
namespace Ixtarex.Engine.UI.Flash.Display
{
	public delegate void DragEventHandler(object sender, DragEventArgs dragEvent);
}
