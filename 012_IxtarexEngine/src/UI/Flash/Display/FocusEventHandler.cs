/*
 * Declares the handler type that takes a sender and its focus event.
 */
namespace Ixtarex.Engine.UI.Flash.Display
{
	public delegate void FocusEventHandler(object sender, FocusEventArgs focusEvent);
}
