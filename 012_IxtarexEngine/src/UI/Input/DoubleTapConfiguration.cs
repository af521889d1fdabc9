namespace Ixtarex.Engine.UI.Input
{
	/// <summary>
	/// Configuration of the limits needed to detect the double tap gesture.
	/// </summary>
	public struct DoubleTapConfiguration
	{
	}
}
