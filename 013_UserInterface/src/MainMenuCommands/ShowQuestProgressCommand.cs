/*
 * Defines an asynchronous command bound to a MainMenu supplied by its creator, which it stores for
 * use when executed.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game.Components;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Commands;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public class ShowQuestProgressCommand : AsyncCommand
    {
        private MainMenu mainMenu;

        public ShowQuestProgressCommand(MainMenu mainMenu)
        {
            // The reference is stored without a check, so a null argument is kept as it is.
            this.mainMenu = mainMenu;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
