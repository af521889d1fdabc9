using System;

namespace Ixtarex.Engine.UI.Data.List
{
	/// <summary>
	/// The items a list view shows: how many there are, each by index, and events when one is
	/// added or removed.
	/// </summary>
	public interface IDataListSource
	{
		int Size { get; }

		object this[int index] { get; }

		event EventHandler<ListDataEventArgs> DataAdded;

		event EventHandler<ListDataEventArgs> DataRemoved;
	}

	/// <summary>
	/// A list view's items, each of the type T.
	/// </summary>
	public interface IDataListSource<T> : IDataListSource
	{
		new T this[int index] { get; }
	}
}
