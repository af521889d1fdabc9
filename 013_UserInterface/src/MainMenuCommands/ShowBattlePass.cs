/*
 * Declares a parameterless asynchronous command with no fields. Its work lives entirely in the
 * ExecuteAsync override.
 */
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Game;
using Game.SideProgress.BattlePass;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public class ShowBattlePass : AsyncCommand
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowBattlePass()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
