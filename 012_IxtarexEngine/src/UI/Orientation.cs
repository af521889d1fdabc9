namespace Ixtarex.Engine.UI
{
	/// <summary>
	/// The axis along which a UI control lays out, fills or scrolls.
	/// </summary>
	public enum Orientation
	{
		Horizontal,
		Vertical,
	}
}
