namespace Ixtarex.Engine.UI.Flash.Text
{
	/// <summary>
	/// How the lines of a text field sit across it. CENTER is the ActionScript spelling of Center.
	/// </summary>
	public enum TextFormatAlign
	{
		Left,
		Center,
		Right,
		Justify,
		CENTER = Center,
	}
}
