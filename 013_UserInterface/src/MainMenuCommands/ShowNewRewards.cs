/*
 * Declares an internal asynchronous command that holds a MainMenu reference. Besides ExecuteAsync,
 * it has a private async void helper that takes a LevelCompletedReward.
 */
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Game;
using Game.Collections;
using Game.Components;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Commands;
using UserInterface.MovieClips;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    internal class ShowNewRewards : AsyncCommand
    {
        /// <summary>
        /// The only per-instance field.
        /// </summary>
        private MainMenu mainMenu;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowNewRewards(MainMenu mainMenu)
        {
        }

        /// <summary>
        /// Because this method is async void, it returns to its caller at its first incomplete
        /// await. The caller gets no Task to await, so it cannot know when the work finishes or
        /// observe its exceptions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void ShowRewardOnStartingPosition(LevelCompletedReward reward)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
