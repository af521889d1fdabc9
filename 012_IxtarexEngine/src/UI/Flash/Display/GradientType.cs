namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// The kinds of fill Graphics draws: one colour, or a gradient along a line or out from a
	/// centre.
	/// </summary>
	public enum GradientType
	{
		FILL_STYLE_SOLID,
		FILL_STYLE_LINEAR,
		FILL_STYLE_RADIAL,
	}
}
