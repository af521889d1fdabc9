using System.Reflection;
using System.Threading;
using Ixtarex.Engine;

namespace Program.Tests.UI
{
	/// <summary>
	/// Steps the tweens' shared clock as the UI root does each frame: the flash engine's active
	/// timers, here one frame every 20 ms.
	/// </summary>
	static class SharedClock
	{
		public static void Run(int frames)
		{
			var advance = typeof(FlashEngine).GetMethod("UpdateActiveTimers", BindingFlags.Instance | BindingFlags.NonPublic);
			for (int frame = 0; frame < frames; frame++)
			{
				Thread.Sleep(20);
				advance.Invoke(FlashEngine.Instance, new object[] { Time.Zero });
			}
		}
	}
}
