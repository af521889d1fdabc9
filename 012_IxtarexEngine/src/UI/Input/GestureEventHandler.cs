/*
 * Handler signature for recognised gestures, given the sender and the gesture's details.
 */
namespace Ixtarex.Engine.UI.Input
{
	public delegate void GestureEventHandler(object sender, GestureEventArgs e);
}
