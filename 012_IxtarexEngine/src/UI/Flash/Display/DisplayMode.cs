namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// How a display pass draws the objects it visits.
	/// </summary>
	internal enum DisplayMode
	{
		Normal,
	}
}
