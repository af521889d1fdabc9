namespace Ixtarex.Engine.UI.Layout
{
	/// <summary>
	/// Where a control keeps itself down its anchor rectangle: at an edge, centred, stretched over
	/// it, or laid out in a column; None leaves it where it is.
	/// </summary>
	public enum VerticalAnchor
	{
		None,
		Top,
		Center,
		Middle,
		Bottom,
		AnchorBottom,
		Stretch,
		Column,
	}
}
