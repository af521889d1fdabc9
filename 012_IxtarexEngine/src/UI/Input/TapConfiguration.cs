namespace Ixtarex.Engine.UI.Input
{
	/// <summary>
	/// Configuration of the limits needed to detect the tap gesture.
	/// </summary>
	public struct TapConfiguration
	{
	}
}
