namespace Ixtarex.Engine
{
	/// <summary>
	/// A game object as the engine sees it; the engine calls nothing through it yet.
	/// </summary>
	public interface IEngineFriendObject
	{
	}
}
