/*
 * Declares an internal asynchronous command that keeps a MainMenu reference as its only field. Its
 * behaviour lies in the ExecuteAsync override.
 */
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Game;
using Game.Localization;
using Game.Scripts;
using Game.Scripts.Events;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    internal class ShowCloudQuotaExceededWarning : AsyncCommand
    {
        /// <summary>
        /// The only per-instance state this command keeps.
        /// </summary>
        private MainMenu mainMenu;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowCloudQuotaExceededWarning(MainMenu mainMenu)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
