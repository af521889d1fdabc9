namespace Ixtarex.Engine.UI.Flash
{
	/// <summary>
	/// A movie text field's alignment, in the movie format's order; converted by name to
	/// ActionLine.
	/// </summary>
	public enum FlashEditTextAlign
	{
		ALIGN_LEFT,
		ALIGN_RIGHT,
		ALIGN_CENTER,
		ALIGN_JUSTIFY,
	}
}
