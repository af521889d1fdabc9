using System;
using System.Diagnostics;

namespace Unity
{
	/// <summary>
	/// The frame clock under the name the touch tracking reads it by: real seconds since the
	/// program started, the length of the frame being updated and the frames run so far.
	/// </summary>
	public static class Time
	{
		private static readonly DateTime startTime = Process.GetCurrentProcess().StartTime.ToUniversalTime();

		public static double RealtimeSinceStartup { get { return (DateTime.UtcNow - startTime).TotalSeconds; } }

		public static float DeltaTime { get { return Ixtarex.Engine.Time.DeltaTime; } }

		public static int frameCount { get { return Ixtarex.Engine.GameApplication.Instance?.FrameCounter ?? 0; } }
	}
}
