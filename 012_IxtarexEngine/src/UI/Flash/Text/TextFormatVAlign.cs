namespace Ixtarex.Engine.UI.Flash.Text
{
	/// <summary>
	/// Where the text sits in the height of its field.
	/// </summary>
	public enum TextFormatVAlign
	{
		Top,
		Middle,
		Bottom,
	}
}
