using System.Runtime.CompilerServices;
using Game;
using Game.DataTables;
using Ixtarex.CaptainPlanet.Api.Utilities.Extensions;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Popups;

namespace UserInterface.MainMenuCommands
{
    public class ShowHourlyRewardFirstTime : AsyncCommand
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowHourlyRewardFirstTime()
        {
        }
    }
}
