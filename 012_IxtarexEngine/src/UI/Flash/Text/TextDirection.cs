namespace Ixtarex.Engine.UI.Flash.Text
{
	/// <summary>
	/// The direction a text is written in.
	/// </summary>
	public enum TextDirection
	{
		LeftToRight,
		RightToLeft,
	}
}
