using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Work that timelines hand over to run once the world's update is over (outside its profiler
	/// scope): posted from anywhere, run in order by the next Dispatch.
	/// </summary>
	public static class TimelineUpdater
	{
		private static readonly Queue<Action> pending = new Queue<Action>();

		public static void Post(Action action)
		{
			lock (pending)
				pending.Enqueue(action);
		}

		public static void Dispatch()
		{
			Action[] actions;
			lock (pending)
			{
				actions = pending.ToArray();
				pending.Clear();
			}
			foreach (var action in actions)
				action();
		}
	}
}
