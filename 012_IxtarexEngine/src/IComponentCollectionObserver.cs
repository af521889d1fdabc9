namespace Ixtarex.Engine
{
	/// <summary>
	/// An object that follows a collection of components; the collections call nothing through it
	/// yet.
	/// </summary>
	public interface IComponentCollectionObserver
	{
	}
}
