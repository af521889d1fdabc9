namespace Ixtarex.Engine
{
	/// <summary>
	/// How the core aligns each line; same order as TextFormatAlign and ActionLine.
	/// </summary>
	public enum NativeTextAlign
	{
		ALIGN_LEFT,
		ALIGN_CENTER,
		ALIGN_RIGHT,
		ALIGN_JUSTIFY,
	}
}
