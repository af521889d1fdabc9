namespace Ixtarex.Engine
{
	/// <summary>
	/// How the core fits glyphs to the pixel grid; same order as GridFitType.
	/// </summary>
	public enum NativeTextfieldGridFitType
	{
		None,
		Pixel,
		Subpixel,
	}
}
