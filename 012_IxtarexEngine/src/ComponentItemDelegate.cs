namespace Ixtarex.Engine
{
	/// <summary>
	/// Handles a component added to or removed from a world's game objects; the sender is the world.
	/// </summary>
	public delegate void ComponentItemDelegate(object sender, ComponentListItemArgs e);
}
