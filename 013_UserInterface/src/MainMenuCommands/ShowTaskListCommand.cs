/*
 * Defines an asynchronous command bound to a MainMenu given at construction.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Commands;
using UserInterface.Screens;
using Game.Components;
using Game.Rewards;

namespace UserInterface.MainMenuCommands
{
    public class ShowTaskListCommand : AsyncCommand
    {
        /// <summary>
        /// Readonly, so the menu chosen by the creator stays fixed for this command's lifetime.
        /// </summary>
        private readonly MainMenu mainMenu;

        public ShowTaskListCommand(MainMenu mainMenu)
        {
            this.mainMenu = mainMenu;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
