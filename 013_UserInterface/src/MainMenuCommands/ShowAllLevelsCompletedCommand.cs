/*
 * Declares an internal asynchronous command built from a MainMenu. Its state is two boolean flags,
 * the menu reference and a queue of CharacterData.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Game.Ads;
using Game.Components;
using Game.DataTables;
using Game.iCloud;
using Game.Localization;
using Game.Rewards;
using Game.Scripts;
using Game.Scripts.Events;
using Ixtarex.Logs;
using Ixtarex.Util;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    internal class ShowAllLevelsCompletedCommand : AsyncCommand
    {
        /// <summary>
        /// Starts false, as every bool field does, until the code sets it.
        /// </summary>
        private bool needShowReward;
        private bool showRewardMenu;
        private MainMenu mainMenu;
        /// <summary>
        /// A Queue hands back characters in the order they were enqueued. Dequeue on an empty queue
        /// throws InvalidOperationException, so readers check Count or use TryDequeue.
        /// </summary>
        private Queue<CharacterData> characterReward;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowAllLevelsCompletedCommand(MainMenu menu)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
