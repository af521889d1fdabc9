namespace Ixtarex.Engine.UI.Flash.Text
{
	/// <summary>
	/// How a text field grows with its text.
	/// </summary>
	public enum TextAutoSizeMode
	{
		None,
	}
}
