/*
 * Wraps an action so that it runs once and later Invoke calls are ignored until Reset. The generic
 * form also keeps the last argument, and the plain form can hand out a task that completes when
 * the action runs.
 */
namespace Game
{
	using System;

	public class DeferredAction<T>
	{
		Action<T> action;
		T obj;

		public bool IsInvoked { get; private set; }

		public DeferredAction (Action<T> action)
		{
			this.action = action;
		}
		
		public void Invoke (T obj)
		{
			if (IsInvoked)
				return;
			
			this.obj = obj;
			action (obj);
			// Set only after the action returns, so an action that throws can be invoked again.
			IsInvoked = true;
		}
		
		public void Reset ()
		{
			IsInvoked = false;
		}
	}

	public class DeferredAction
	{
		Action action;
		System.Threading.Tasks.TaskCompletionSource<bool> invoked;

		public bool IsInvoked { get; private set; }

		public DeferredAction (Action action = null)
		{
			this.action = action;
		}
		
		public void Invoke ()
		{
			if (IsInvoked)
				return;
			
			action ();
			IsInvoked = true;
			// Completes any task already handed out by ToRunAsync; nothing happens if none was
			// requested.
			invoked?.TrySetResult(true);
		}

		/// <summary>
		/// A task that completes once the action has been invoked; the name tells what it waits
		/// for (its state).
		/// </summary>
		public System.Threading.Tasks.Task ToRunAsync (string name)
		{
			invoked ??= new System.Threading.Tasks.TaskCompletionSource<bool>(name);
			// Covers a request made after Invoke has already run.
			if (IsInvoked)
				invoked.TrySetResult(true);
			return invoked.Task;
		}
		
		public void Reset ()
		{
			// Keeps the completed task, so ToRunAsync after Reset returns an already finished
			// task.
			IsInvoked = false;
		}
	}
}
