/*
 * A List subclass that hides its indexer and RemoveAt with new, so calls through a List<T>
 * reference reach List's own members.
 */
using System.Collections.Generic;

namespace Game.Utils.Triangulator
{
	internal class CyclicalList<T> : List<T>
	{
		new public T this[int index]
		{
			set { }
		}
		
		public CyclicalList() : base() { }

		public CyclicalList(IEnumerable<T> collection) { }
		
		new public void RemoveAt(int index) { }
	}
}
