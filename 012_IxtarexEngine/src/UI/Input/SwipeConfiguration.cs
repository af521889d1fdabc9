namespace Ixtarex.Engine.UI.Input
{
	/// <summary>
	/// Configuration of the limits needed to detect the left-right-up-down swipe gestures.
	/// </summary>
	public struct SwipeConfiguration
	{
	}
}
