using System.Collections.Generic;

namespace Ixtarex.Engine.TableLoader
{
	/// <summary>
	/// A table of rows of type TElement, each under its key. A later row with the same key
	/// replaces the earlier one.
	/// </summary>
	public class GenericTable<TKey, TElement> : TableBase
		where TElement : GenericElement<TKey>
	{
		private readonly Dictionary<TKey, TElement> elements = new Dictionary<TKey, TElement>();

		public bool TryGetValue(TKey key, out TElement element)
		{
			return this.elements.TryGetValue(key, out element);
		}

		public override void AddElement(object element)
		{
			var row = (TElement)element;
			this.elements[row.Key] = row;
		}

		public override void Clear()
		{
			this.elements.Clear();
		}
	}
}
