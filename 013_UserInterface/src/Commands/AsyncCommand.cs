/*
 * Lets a command be written as an asynchronous method while still working as a plain command. The
 * sealed Execute awaits ExecuteAsync, so subclasses implement only ExecuteAsync. If the task
 * faults, Debug.Fail reports the exception text and the exception is thrown again. Because Execute
 * is async void, its caller returns at the first await, and a rethrown exception goes to the
 * synchronization context captured at the call, not to the caller.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace UserInterface.Commands
{
    public abstract class AsyncCommand : Command
    {
        public abstract Task ExecuteAsync();

        public sealed override async void Execute()
        {
            try
            {
                await this.ExecuteAsync();
            }
            catch (System.Exception exception)
            {
                Debug.Fail(exception.ToString());
                throw;
            }
        }
    }

    public abstract class AsyncCommand<TParameter> : Command<TParameter>
    {
        public abstract Task ExecuteAsync(TParameter parameter);

        /// <summary>
        /// Works like the parameterless version: the caller cannot await this, and a fault surfaces
        /// after Debug.Fail on the captured context.
        /// </summary>
        public sealed override async void Execute(TParameter parameter)
        {
            try
            {
                await this.ExecuteAsync(parameter);
            }
            catch (System.Exception exception)
            {
                Debug.Fail(exception.ToString());
                throw;
            }
        }
    }
}
