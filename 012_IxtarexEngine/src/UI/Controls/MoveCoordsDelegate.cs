namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// Raised with the offset by which a scrolling list's content moved.
	/// </summary>
	public delegate void MoveCoordsDelegate(object sender, Vector2 offset);
}
