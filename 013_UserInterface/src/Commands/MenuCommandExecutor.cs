using Ixtarex.Engine.UI.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ixtarex.Logs;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace UserInterface.Commands
{
    /// <summary>
    /// A CommandExecutor for a Menu. It hands all commands to the base executor and also keeps the
    /// owner menu and a list of the commands wrapped in MandatoryCommand.
    /// </summary>
    public class MenuCommandExecutor : CommandExecutor
    {
        private readonly Menu owner;
        private readonly List<ICommand> mandatoryCommands;

        public MenuCommandExecutor(Menu owner, IEnumerable<ICommand> commands)
            : base(commands)
        {
            this.owner = owner;
            this.mandatoryCommands = new List<ICommand>(commands.OfType<MandatoryCommand>());
        }
    }
}
