using System;
using Ixtarex.Logs;

namespace Game.SideProgress
{
	public static class DebugAssertExtensions
	{
		/// <summary>
		/// Asserts that the next value the source gives meets the condition.
		/// </summary>
		public static IDisposable AddDebugAssert<T>(this IObservable<T> source, Func<T, bool> condition) =>
			System.Reactive.Linq.Observable.Take(source, 1).Subscribe(value => Log.Assert(condition(value), "Unexpected " + value));
	}
}
