using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Runs on the game's thread the actions posted from any other (the native callbacks of the
	/// notification system come on the device's threads): they wait until InvokeActions is called
	/// from the update, and run there in the order they were posted.
	/// </summary>
	public class MainThreadInvoker
	{
		readonly Queue<Action> actions = new Queue<Action>();

		public void Post(Action action)
		{
			lock (actions)
				actions.Enqueue(action);
		}

		public void InvokeActions()
		{
			while (true)
			{
				Action action;
				lock (actions)
				{
					if (actions.Count == 0)
						return;
					action = actions.Dequeue();
				}
				action();
			}
		}
	}
}
