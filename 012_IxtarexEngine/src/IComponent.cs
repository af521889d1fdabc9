namespace Ixtarex.Engine
{
	/// <summary>
	/// A component of a game object, as the game sees it: the game object that holds it is its parent.
	/// </summary>
	public interface IComponent
	{
		GameObject GetParent();
	}
}
