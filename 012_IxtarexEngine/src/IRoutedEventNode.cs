namespace Ixtarex.Engine
{
	/// <summary>
	/// A node that routed events are raised on: a world, a game object or a component. Parent is
	/// the node above it, null at the world.
	/// </summary>
	public interface IRoutedEventNode
	{
		IRoutedEventNode Parent { get; }
	}
}
