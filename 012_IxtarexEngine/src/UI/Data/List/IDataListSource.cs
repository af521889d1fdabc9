namespace Ixtarex.Engine.UI.Data.List
{
	/// <summary>
	/// The data a list shows: how many entries it has and each entry by its index.
	/// </summary>
	public interface IDataListSource
	{
		int Size { get; }

		object this[int index] { get; }
	}

	/// <summary>
	/// A list's data whose entries are of one type.
	/// </summary>
	public interface IDataListSource<T> : IDataListSource
	{
	}
}
