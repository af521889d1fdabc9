using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The timelines that run with the worlds' frames: each frame's post-update advances every
	/// registered timeline by Time.DeltaTime; a world's disposal drops them all.
	/// </summary>
	public static class TimelineManager
	{
		private static readonly List<Action<Time>> timelines = new List<Action<Time>>();

		public static void Register(Action<Time> timeline)
		{
			lock (timelines)
				timelines.Add(timeline);
		}

		public static void Unregister(Action<Time> timeline)
		{
			lock (timelines)
				timelines.Remove(timeline);
		}

		public static void Dispatch()
		{
			Action<Time>[] running;
			lock (timelines)
				running = timelines.ToArray();
			foreach (var timeline in running)
				timeline(Time.DeltaTime);
		}

		public static void DisposeTimelines()
		{
			lock (timelines)
				timelines.Clear();
		}
	}
}
