using System;
using System.Collections.Generic;

namespace Ixtarex.Util
{
	/// <summary>
	/// Lists of T lent out and handed back, so a list is not made anew each time. A list handed
	/// back is emptied only when it is lent again, so one kept past its return still holds its
	/// items until then.
	/// </summary>
	public static class ListPool<T>
	{
		private static readonly Stack<List<T>> lists = new Stack<List<T>>();

		public static Borrowed Borrow()
		{
			List<T> list = null;
			lock (lists)
			{
				if (lists.Count > 0)
					list = lists.Pop();
			}
			list?.Clear();
			return new Borrowed(list ?? new List<T>());
		}

		/// <summary>
		/// A lent list; disposing it hands the list back.
		/// </summary>
		public struct Borrowed : IDisposable
		{
			public Borrowed(List<T> instance)
			{
				Instance = instance;
			}

			public List<T> Instance { get; }

			public void Dispose()
			{
				lock (lists)
					lists.Push(Instance);
			}
		}
	}
}
