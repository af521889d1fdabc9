using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Awaiting it resumes on the synchronization context: at once when already there (or when
	/// there is none), else through the context's queue.
	/// </summary>
	public struct SynchronizationContextAwaitable : INotifyCompletion
	{
		private readonly SynchronizationContext context;

		public SynchronizationContextAwaitable(SynchronizationContext context)
		{
			this.context = context;
		}

		public SynchronizationContextAwaitable GetAwaiter()
		{
			return this;
		}

		public bool IsCompleted
		{
			get { return this.context == null || SynchronizationContext.Current == this.context; }
		}

		public void OnCompleted(Action continuation)
		{
			this.context.Post(state => ((Action)state)(), continuation);
		}

		public void GetResult()
		{
		}
	}
}
