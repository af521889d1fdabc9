using System.Diagnostics;

namespace Ixtarex.Engine.UI.Animation
{
	/// <summary>
	/// The clock that tweens are timed on: seconds since the animation clock was first read.
	/// </summary>
	public static class TimerUtils
	{
		private static readonly Stopwatch clock = Stopwatch.StartNew();

		public static float Time
		{
			get { return (float)clock.Elapsed.TotalSeconds; }
		}
	}
}
