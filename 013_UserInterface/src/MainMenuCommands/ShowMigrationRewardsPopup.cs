/*
 * Declares an asynchronous command built from a UIMenu and a ShowNewCharacter command, which it
 * keeps in readonly fields for use by ExecuteAsync.
 */
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Game;
using Game.DataTables;
using Ixtarex.Util;
using UserInterface.Commands;
using UserInterface.Components;

namespace UserInterface.MainMenuCommands
{
    public class ShowMigrationRewardsPopup : AsyncCommand
    {
        /// <summary>
        /// Readonly, so it can be set only during construction.
        /// </summary>
        private readonly UIMenu menu;
        /// <summary>
        /// Holds another command instance, so this popup can run ShowNewCharacter itself.
        /// </summary>
        private readonly ShowNewCharacter showNewCharacterCommand;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowMigrationRewardsPopup(UIMenu menu, ShowNewCharacter showNewCharacter)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
