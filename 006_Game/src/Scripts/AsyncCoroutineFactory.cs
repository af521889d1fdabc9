using System;
using System.Threading.Tasks;

namespace Game.Scripts
{
	/// <summary>
	/// Runs actions later, without a coroutine component.
	/// </summary>
	public static class AsyncCoroutineFactory
	{
		/// <summary>
		/// Runs the action once <paramref name="delay"/> milliseconds have passed.
		/// </summary>
		public static async void ScheduleCoroutine(Action action, int delay)
		{
			await Task.Delay(delay);
			action();
		}
	}
}
