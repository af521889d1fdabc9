using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ads.Scripts;
using Game;
using Game.Ads;
using Game.Audio;
using Game.Components;
using Game.ContentManagement;
using Game.DataTables;
using Game.iCloud;
using Game.Localization;
using Game.RateUs;
using Game.Resources;
using Game.Rewards;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.Flags;
using Game.Scripts.PostProcessing;
using Ixtarex.CaptainPlanet.Api.Utilities.Extensions;
using Ixtarex.CaptainPlanet.WidgetManager.UserInterface;
using Ixtarex.Logs;
using Ixtarex.Util;
using UILib.Interfaces;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Popups;
using UserInterface.Scripts.GameplayDebugTools;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    internal class ShowAllLevelsCompletedCommand : AsyncCommand
    {
        private bool needShowReward;
        private bool showRewardMenu;
        private MainMenu mainMenu;
        /// <summary>
        /// Queue keeps character rewards in first-in, first-out order, so they come out in the
        /// order they were enqueued.
        /// </summary>
        private Queue<CharacterData> characterReward;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowAllLevelsCompletedCommand(MainMenu menu)
        {
        }
    }
}
