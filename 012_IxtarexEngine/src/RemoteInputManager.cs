using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Input that arrives from a remote source (a connected tool or device) on any thread, applied
	/// on the engine thread when the world updates, paused or not.
	/// </summary>
	public class RemoteInputManager
	{
		private static readonly RemoteInputManager instance = new RemoteInputManager();

		private readonly Queue<Action> pending = new Queue<Action>();

		public static RemoteInputManager Get()
		{
			return instance;
		}

		public void Post(Action input)
		{
			lock (this.pending)
				this.pending.Enqueue(input);
		}

		/// <summary>
		/// Applies the input received so far, in order.
		/// </summary>
		public void Update()
		{
			Action[] inputs;
			lock (this.pending)
			{
				inputs = this.pending.ToArray();
				this.pending.Clear();
			}
			foreach (var input in inputs)
				input();
		}
	}
}
