namespace Ixtarex.Engine
{
	/// <summary>
	/// An object that follows a collection of game objects; the collections call nothing through it
	/// yet.
	/// </summary>
	public interface IGameObjectCollectionObserver
	{
	}
}
