/*
 * Callback type that takes the arguments for one indexed component list item.
 */
namespace Ixtarex.Engine
{
	public delegate void IndexedComponentListItemDelegate(IndexedComponentListItemArgs e);
}
