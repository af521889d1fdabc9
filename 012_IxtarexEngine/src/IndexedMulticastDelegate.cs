using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The handlers of an event, in the order they were added. Raising it walks a copy, so a
	/// handler may add or remove handlers while it runs; those changes count from the next raise.
	/// A handler added twice runs twice, and Remove takes off the last one added.
	/// </summary>
	public class IndexedMulticastDelegate<T> : IEnumerable<T> where T : Delegate
	{
		readonly List<T> handlers = new List<T>();

		public void Add(T handler)
		{
			if (handler == null)
				return;
			lock (this.handlers)
				this.handlers.Add(handler);
		}

		public void Remove(T handler)
		{
			lock (this.handlers)
			{
				int index = this.handlers.LastIndexOf(handler);
				if (index >= 0)
					this.handlers.RemoveAt(index);
			}
		}

		public IEnumerator<T> GetEnumerator()
		{
			T[] copy;
			lock (this.handlers)
				copy = this.handlers.ToArray();
			return ((IEnumerable<T>)copy).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
