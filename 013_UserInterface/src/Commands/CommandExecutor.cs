/*
 * Runs commands when they raise CanExecuteChanged. The constructor copies the command list and
 * subscribes to each command's event, and Dispose removes those subscriptions and marks the
 * executor disposed. Each event is ignored after disposal or while an async run is in progress.
 * Otherwise a callback is posted to the synchronization context, and it starts the command's
 * ExecuteAsync if the command is an AsyncCommand. isAsyncRunning lets only one async command run
 * at a time; it is set and cleared only inside posted callbacks.
 */
using Ixtarex.Logs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Input;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace UserInterface.Commands
{
    public class CommandExecutor : IDisposable
    {
        private readonly List<ICommand> commands;
        private readonly Queue<ICommand> executing;
        private readonly SynchronizationContext synchronizationContext;
        private bool isAsyncRunning = false;
        private bool disposed;

        /// <summary>
        /// Uses the calling thread's SynchronizationContext, which the assert requires to be
        /// non-null.
        /// </summary>
        public CommandExecutor(IEnumerable<ICommand> commands)
            : this(commands, SynchronizationContext.Current)
        {
        }

        public CommandExecutor(IEnumerable<ICommand> commands, SynchronizationContext synchronizationContext)
        {
            Debug.Assert(synchronizationContext != null);

            this.executing = new Queue<ICommand>();
            this.synchronizationContext = synchronizationContext;
            // The copy is the same list Dispose walks to unsubscribe, so later changes to the
            // caller's sequence do not affect which handlers are removed.
            this.commands = new List<ICommand>(commands);
            this.commands.ForEach(c => c.CanExecuteChanged += this.CommandCanExecuteChanged);
        }

        public void Dispose()
        {
            // Events already queued on a command's invocation list still reach the handler, and
            // this flag makes them return early.
            this.disposed = true;
            this.commands.ForEach(c => c.CanExecuteChanged -= this.CommandCanExecuteChanged);
        }

        private void CommandCanExecuteChanged(object sender, EventArgs args)
        {
            if (this.disposed)
            {
                return;
            }

            // The sender is whatever the raising command passes. A command wrapped in
            // MandatoryCommand raises with itself as sender, so it arrives here as the inner
            // Command.
            var command = sender as Command;
            Debug.Assert(command != null);

            // The flag is checked again inside the posted callback. If two events arrive before
            // the first callback runs, both post, but only the first starts a run.
            if (!isAsyncRunning)
                TryProcessQueueSynch(command);
        }

        private void TryProcessQueueSynch(Command command)
        {
            var asyncCommand = command as AsyncCommand;

            this.synchronizationContext.Post(state =>
                {
                    Debug.Assert(SynchronizationContext.Current != null);
                    Debug.Assert(SynchronizationContext.Current.GetType() == this.synchronizationContext.GetType());

                    if (asyncCommand != null)
                    {
                        if (!isAsyncRunning && command != null)
                        {
                            isAsyncRunning = true;
                            // ContinueWith runs whether the task succeeds or faults. It posts the
                            // reset back, so isAsyncRunning is cleared on the same context that
                            // set it.
                            asyncCommand.ExecuteAsync().ContinueWith(task => this.synchronizationContext.Post(s => this.isAsyncRunning = false, null));
                        }

                        return;
                    }

                    // Thrown inside the posted callback, so it surfaces on the synchronization
                    // context rather than in the code that raised the event.
                    throw new ApplicationException("just Async Command");
                }, null);
        }
    }
}
