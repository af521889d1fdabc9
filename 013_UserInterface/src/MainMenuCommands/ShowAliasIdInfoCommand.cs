/*
 * Declares an asynchronous command that keeps a MainMenu reference as its only field and overrides
 * ExecuteAsync, which callers await.
 */
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Game;
using UserInterface.Commands;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public class ShowAliasIdInfoCommand : AsyncCommand
    {
        /// <summary>
        /// The only per-instance state this command keeps.
        /// </summary>
        private MainMenu mainMenu;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowAliasIdInfoCommand(MainMenu mainMenu)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
