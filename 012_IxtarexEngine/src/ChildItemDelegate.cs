namespace Ixtarex.Engine
{
	/// <summary>
	/// Handles a game object added to or removed from a world's tree; the sender is the world.
	/// </summary>
	public delegate void ChildItemDelegate(object sender, GameObjectListItemArgs e);
}
