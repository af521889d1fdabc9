using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Game;
using Game.DataTables;
using UserInterface.Commands;
using UserInterface.Components;

namespace UserInterface.MainMenuCommands
{
    public class ShowHourlyRewardFirstTime : AsyncCommand
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowHourlyRewardFirstTime()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
