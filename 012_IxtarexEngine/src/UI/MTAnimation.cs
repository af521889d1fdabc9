using System;
using System.Threading.Tasks;

namespace Ixtarex.Engine.UI
{
	/// <summary>
	/// Runs work beside the UI's animations: after an optional delay in milliseconds, once more
	/// for each repeat, on the calling thread or, threaded, on a worker thread; then calls done.
	/// </summary>
	public static class MTAnimation
	{
		public static async void Run(Action action, int delay = 0, int repeat = 0, Action done = null, bool threaded = false)
		{
			for (int i = 0; i <= repeat; i++)
			{
				if (delay > 0)
					await Task.Delay(delay);
				if (threaded)
					await Task.Run(action);
				else
					action();
			}
			done?.Invoke();
		}
	}
}
