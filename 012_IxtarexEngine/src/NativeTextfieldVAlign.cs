namespace Ixtarex.Engine
{
	/// <summary>
	/// Where the core places the text vertically in its field; same order as TextFormatVAlign.
	/// </summary>
	public enum NativeTextfieldVAlign
	{
		Top,
		Middle,
		Bottom,
	}
}
