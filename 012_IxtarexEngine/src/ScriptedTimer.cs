using System;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Waits for scripts: a task that ends after the given seconds.
	/// </summary>
	public static class ScriptedTimer
	{
		public static Task WaitAsync(float seconds)
		{
			return Task.Delay(TimeSpan.FromSeconds(seconds));
		}
	}
}
