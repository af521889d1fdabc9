/*
 * Handler signature called just before an object lays itself out.
 */
namespace Ixtarex.Engine.UI.Layout
{
	public delegate void LayoutBeginDelegate(object sender, LayoutBeginEventArgs e);
}
