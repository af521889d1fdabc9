/*
 * Declares an internal asynchronous command that holds a MainMenu field and exposes an
 * ICloudManager through a private get-only property. Its work happens in the ExecuteAsync
 * override.
 */
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Game;
using Game.Collections;
using Game.iCloud;
using Ixtarex.Logs;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    internal class ShowDataConflictInGameCommand : AsyncCommand
    {
        private MainMenu mainMenu;

        /// <summary>
        /// A get-only auto-property, so it can be assigned only inside this class's constructor.
        /// The property shares its name with its type.
        /// </summary>
        private ICloudManager ICloudManager { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowDataConflictInGameCommand(MainMenu mainMenu)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
