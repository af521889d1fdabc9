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
	}
}
