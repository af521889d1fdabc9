/*
 * Callback type that takes the arguments for one indexed game object list item.
 */
namespace Ixtarex.Engine
{
	public delegate void IndexedGameObjectListItemDelegate(IndexedGameObjectListItemArgs e);
}
