namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// What a menu stack did with a menu.
	/// </summary>
	public enum MenuEvent
	{
		None,
		Added,
		Push,
		FocusIn,
		FocusOut,
		Pop,
		Removed,
	}
}
