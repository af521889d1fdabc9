/*
 * A queue-backed synchronization context lets each test run exactly as many posted callbacks as it
 * expects. A command whose task the test completes by hand shows when the executor starts a run,
 * drops one or runs nothing.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using UserInterface.Commands;
using Xunit;

namespace Program.Tests.UserInterface
{
	public class CommandExecutorTests
	{
		/// <summary>A context that keeps what is posted until the test runs it, as the UI thread does.</summary>
		private sealed class QueueContext : SynchronizationContext
		{
			private readonly BlockingCollection<Action> posted = new BlockingCollection<Action>();

			public override void Post(SendOrPostCallback callback, object state)
			{
				this.posted.Add(() => callback(state));
			}

			public void RunPosted(int count)
			{
				SynchronizationContext previous = Current;
				// Set as current while the callbacks run, so continuations captured inside them
				// post back to this queue.
				SetSynchronizationContext(this);
				try
				{
					for (int i = 0; i < count; i++)
					{
						// A missing post fails after five seconds instead of hanging, and the
						// count check below fails on any extra post.
						Assert.True(this.posted.TryTake(out Action action, TimeSpan.FromSeconds(5)));
						action();
					}
					Assert.Equal(0, this.posted.Count);
				}
				finally
				{
					SetSynchronizationContext(previous);
				}
			}
		}

		private sealed class WaitingCommand : AsyncCommand
		{
			public int Runs;
			public TaskCompletionSource<bool> Finish = new TaskCompletionSource<bool>();

			public override Task ExecuteAsync()
			{
				this.Runs++;
				return this.Finish.Task;
			}

			public void Raise()
			{
				this.RaiseCanExecuteChanged();
			}
		}

		[Fact]
		public void RunsOneAsyncCommandAtATimeAndDropsRequestsMeanwhile()
		{
			var context = new QueueContext();
			var command = new WaitingCommand();
			using (new CommandExecutor(new[] { command }, context))
			{
				// Two raises post twice, but only the first starts a run; the second comes while
				// the command is busy and is dropped.
				command.Raise();
				command.Raise();
				context.RunPosted(2);
				Assert.Equal(1, command.Runs);

				command.Raise();
				Assert.Equal(1, command.Runs);

				command.Finish.SetResult(true);
				context.RunPosted(1);
				// Once the first task has completed, a fresh source gives the second run its own
				// pending task.
				command.Finish = new TaskCompletionSource<bool>();
				command.Raise();
				context.RunPosted(1);
				Assert.Equal(2, command.Runs);
			}
		}

		[Fact]
		public void DisposedExecutorRunsNothing()
		{
			var context = new QueueContext();
			var command = new WaitingCommand();
			new CommandExecutor(new[] { command }, context).Dispose();
			command.Raise();
			// Zero posts are expected: after Dispose, a raise posts nothing and runs nothing.
			context.RunPosted(0);
			Assert.Equal(0, command.Runs);
		}
	}
}
