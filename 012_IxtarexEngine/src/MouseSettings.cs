namespace Ixtarex.Engine
{
	/// <summary>
	/// Tuning of the mouse, held by the input manager beside the gamepad's; the mouse reports its
	/// buttons and wheel as they come, so nothing is tuned yet.
	/// </summary>
	public class MouseSettings
	{
	}
}
