using System;
using System.Collections.Concurrent;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Instances of T lent out for the length of one call, so that a helper object is made once
	/// and used again by every class that builds its map with it.
	/// </summary>
	public static class Pooled<T> where T : new()
	{
		private static readonly ConcurrentBag<T> pool = new ConcurrentBag<T>();

		/// <summary>
		/// Calls access with an instance of T and returns what it returns; the instance goes back
		/// to the pool afterwards.
		/// </summary>
		public static TResult Access<TResult>(Func<T, TResult> access)
		{
			T instance;
			if (!pool.TryTake(out instance))
				instance = new T();
			try
			{
				return access(instance);
			}
			finally
			{
				pool.Add(instance);
			}
		}
	}
}
