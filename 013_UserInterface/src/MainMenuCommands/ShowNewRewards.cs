using System.Runtime.CompilerServices;
using Analytics.Scripts.Tracking;
using Game;
using Game.Collections;
using Game.Components;
using Game.Particles;
using Ixtarex.CaptainPlanet.WidgetManager.UserInterface;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Commands;
using UserInterface.MovieClips;
using UserInterface.Scripts.GameplayDebugTools;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    internal class ShowNewRewards : AsyncCommand
    {
        private MainMenu mainMenu;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowNewRewards(MainMenu mainMenu)
        {
        }

        /// <summary>
        /// This is async void, so callers cannot await its completion. An exception escaping it is
        /// not returned to the caller as a Task.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void ShowRewardOnStartingPosition(LevelCompletedReward reward)
        {
        }
    }
}
