namespace Ixtarex.Engine.UI.Layout
{
	/// <summary>
	/// Where a control keeps itself across its anchor rectangle: at an edge, centred, stretched
	/// over it, or laid out in a row; None leaves it where it is.
	/// </summary>
	public enum HorizontalAnchor
	{
		None,
		Left,
		Center,
		Right,
		Stretch,
		Row,
	}
}
