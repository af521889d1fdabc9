/*
 * Handler signature called once an object has laid itself out.
 */
namespace Ixtarex.Engine.UI.Layout
{
	public delegate void LayoutEndDelegate(object sender, LayoutEndEventArgs e);
}
