namespace Ixtarex.Engine.UI.Layout
{
	/// <summary>
	/// An object that lays itself out by its anchors, and tells before and after it does.
	/// </summary>
	public interface ILayoutable
	{
		event LayoutBeginDelegate LayoutBegin;

		event LayoutEndDelegate LayoutEnd;
	}
}
