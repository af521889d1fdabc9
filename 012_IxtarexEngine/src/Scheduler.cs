using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Calls put off to the next update of a <see cref="World"/>. A call asked for more than once
	/// before that update (the same method with the same argument) runs once.
	/// </summary>
	public class Scheduler
	{
		private List<KeyValuePair<Action<object>, object>> calls = new List<KeyValuePair<Action<object>, object>>();

		/// <summary>
		/// Calls the method with the argument at the next update, unless it is already waiting. Any thread may call it.
		/// </summary>
		public void CallOnce(Action<object> method, object argument)
		{
			if (method == null)
				throw new ArgumentNullException("method");
			var call = new KeyValuePair<Action<object>, object>(method, argument);
			lock (this)
			{
				if (!this.calls.Contains(call))
					this.calls.Add(call);
			}
		}

		/// <summary>
		/// Runs the waiting calls; calls asked for while they run wait for the next update.
		/// </summary>
		internal void Run()
		{
			RunScheduled();
			List<KeyValuePair<Action<object>, object>> due;
			lock (this)
			{
				if (this.calls.Count == 0)
					return;
				due = this.calls;
				this.calls = new List<KeyValuePair<Action<object>, object>>();
			}
			foreach (var call in due)
				call.Key(call.Value);
		}

		private List<ScheduledCall> scheduled = new List<ScheduledCall>();

		/// <summary>
		/// Calls the action once the delay has passed, counted over the world's updates; destroying
		/// the component returned cancels the call.
		/// </summary>
		public Component Schedule(Action action, TimeSpan delay)
		{
			var call = new ScheduledCall(action, delay);
			lock (this)
				this.scheduled.Add(call);
			return call;
		}

		/// <summary>
		/// Counts this update's time off the scheduled calls and runs those that are due.
		/// </summary>
		private void RunScheduled()
		{
			List<ScheduledCall> pending;
			lock (this)
			{
				if (this.scheduled.Count == 0)
					return;
				pending = new List<ScheduledCall>(this.scheduled);
			}
			float dt = Time.DeltaTime;
			foreach (var call in pending)
			{
				if (call.Tick(dt))
					lock (this)
						this.scheduled.Remove(call);
			}
		}

		/// <summary>
		/// A call waiting for its delay; destroyed, it is dropped without running.
		/// </summary>
		private class ScheduledCall : Component
		{
			private readonly Action action;
			private double left;

			public ScheduledCall(Action action, TimeSpan delay)
			{
				this.action = action;
				this.left = delay.TotalSeconds;
				this.InvokeCreate();
			}

			/// <summary>
			/// True once the call has run or was destroyed.
			/// </summary>
			public bool Tick(float dt)
			{
				if (this.Destroyed)
					return true;
				if ((this.left -= dt) > 0)
					return false;
				this.action();
				return true;
			}
		}
	}
}
