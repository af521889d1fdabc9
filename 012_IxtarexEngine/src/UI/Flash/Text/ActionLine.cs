namespace Ixtarex.Engine.UI.Flash.Text
{
	/// <summary>
	/// How a line of a field is aligned; same order as NativeTextAlign, into which it is cast.
	/// </summary>
	public enum ActionLine
	{
		ALIGN_LEFT,
		ALIGN_CENTER,
		ALIGN_RIGHT,
		ALIGN_JUSTIFY,
	}
}
