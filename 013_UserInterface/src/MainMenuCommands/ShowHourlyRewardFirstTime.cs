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

        /// <summary>
        /// The main menu runs once the player's save is chosen: the hourly reward's table goes on to
        /// load its reward pools.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
            Game.Components.Find.First<HourlyRewardDataTable>()?.ContinueLoadData();
        }
    }
}
