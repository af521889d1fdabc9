using System.Runtime.CompilerServices;
using Game;
using Ixtarex.CaptainPlanet.Api.Utilities.Extensions;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Popups;

namespace UserInterface.MainMenuCommands
{
    internal class ShowHeartRewardPopup : AsyncCommand
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowHeartRewardPopup()
        {
        }
    }
}
