namespace Ixtarex.Engine
{
	/// <summary>
	/// A node of a world's tree: a game object or a component, under the game object that holds it.
	/// </summary>
	public interface IGameNode
	{
		GameObject ParentNode { get; }
	}
}
