/*
 * Base classes for ICommand. The non-generic form ignores the object parameter and routes
 * CanExecute and Execute to parameterless members. Its CanExecute is virtual and returns true
 * unless a subclass overrides it. The generic form always reports that it can run, and casts the
 * parameter to TParameter before calling the typed Execute. Both forms raise CanExecuteChanged
 * through RaiseCanExecuteChanged, which CommandExecutor listens to.
 */
using System;
using System.Windows.Input;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace UserInterface.Commands
{
    public abstract class Command : ICommand
    {
        public abstract void Execute();

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Override this to block execution; both CanExecute overloads end here.
        /// </summary>
        public virtual bool CanExecute()
        {
            return true;
        }

        public bool CanExecute(object parameter)
        {
            return this.CanExecute();
        }

        public void Execute(object parameter)
        {
            this.Execute();
        }

        protected void RaiseCanExecuteChanged()
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot leave a null to invoke.
            var handler = this.CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    public abstract class Command<TParameter> : ICommand
    {
        public abstract void Execute(TParameter parameter);

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Not virtual and always true, so typed commands cannot refuse through CanExecute.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // A parameter of another type throws InvalidCastException. A null for a value-type
            // TParameter throws NullReferenceException when it is unboxed.
            this.Execute((TParameter)parameter);
        }

        protected void RaiseCanExecuteChanged()
        {
            var handler = this.CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
