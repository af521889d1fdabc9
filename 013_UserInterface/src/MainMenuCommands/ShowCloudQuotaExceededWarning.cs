using System.Runtime.CompilerServices;
using Game;
using Game.ContentManagement;
using Game.Localization;
using Game.Scripts;
using Game.Scripts.Events;
using Ixtarex.CaptainPlanet.Api.Utilities;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    internal class ShowCloudQuotaExceededWarning : AsyncCommand
    {
        private MainMenu mainMenu;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowCloudQuotaExceededWarning(MainMenu mainMenu)
        {
        }
    }
}
