/*
 * Declares an asynchronous command whose only state is a MainMenu field. Its behaviour lies in the
 * ExecuteAsync override.
 */
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Game;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public class ShowNotificationPopUp : AsyncCommand
    {
        /// <summary>
        /// The only per-instance field.
        /// </summary>
        private MainMenu mainMenu;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowNotificationPopUp(MainMenu mainMenu)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
