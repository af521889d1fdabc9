/*
 * Wraps another command and forwards CanExecute, Execute and event subscriptions to it unchanged.
 * Handlers added through this wrapper are attached to the inner command's event, so the inner
 * command appears as the sender when it raises. The wrapper type itself marks a command as
 * mandatory, which MenuCommandExecutor picks out with OfType.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace UserInterface.Commands
{
    public class MandatoryCommand : ICommand
    {
        public ICommand DecoratedCommand { get; }

        public MandatoryCommand(ICommand decoratedCommand)
        {
            Debug.Assert(decoratedCommand != null);
            this.DecoratedCommand = decoratedCommand;
        }

        public event EventHandler CanExecuteChanged
        {
            add { this.DecoratedCommand.CanExecuteChanged += value; }
            remove { this.DecoratedCommand.CanExecuteChanged -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return this.DecoratedCommand.CanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            this.DecoratedCommand.Execute(parameter);
        }
    }
}
