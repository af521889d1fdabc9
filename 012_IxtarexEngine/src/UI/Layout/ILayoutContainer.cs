namespace Ixtarex.Engine.UI.Layout
{
	/// <summary>
	/// A container whose children a layout places.
	/// </summary>
	public interface ILayoutContainer
	{
		ILayout Layout { get; }
	}
}
