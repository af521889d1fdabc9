/*
 * Defines an asynchronous rate-game pop-up command that holds a finishLevels flag and a handler
 * shaped for level-finished notifications.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game.Levels;
using Game.Scripts;
using Game.Components;
using Game.Scripts.Events;
using UserInterface.Commands;

namespace UserInterface.MainMenuCommands
{
    public class ShowRateGamePopUp : AsyncCommand
    {
        public ShowRateGamePopUp()
        {
        }

        /// <summary>
        /// Stays false until something in this class sets it.
        /// </summary>
        private bool finishLevels;

        /// <summary>
        /// Takes a sender and LevelFinishedEventArgs, the EventHandler shape a level-finished event
        /// expects.
        /// </summary>
        private void OnLevelFinished(object sender, LevelFinishedEventArgs args)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
