/*
 * Declares an internal asynchronous command with no fields and a parameterless constructor. Its
 * behaviour lies in ExecuteAsync.
 */
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Game;
using Game.DataTables;
using UserInterface.Commands;
using UserInterface.Components;

namespace UserInterface.MainMenuCommands
{
    internal class ShowPiggyMileStoneReached : AsyncCommand
    {
        /// <summary>
        /// Takes no arguments, and the class keeps no state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowPiggyMileStoneReached()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
