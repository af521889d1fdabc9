/*
 * Handler signature for touch events: the sender and the touch's arguments.
 */
namespace Ixtarex.Engine.UI.Flash.Display
{
	public delegate void TouchEventHandler(object sender, TouchEventArgs touchEvent);
}
