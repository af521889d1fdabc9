/*
 * Defines an asynchronous command for post-progress new-level content. Unlike the
 * completed-progress command, it looks up the PostProgressManager on every access instead of
 * caching it.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game.Components;
using Game.Levels;
using Game.Localization;
using Game.PostProgress;
using Game.Scripts;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public class ShowPostProgressNewLevelsCommand : AsyncCommand
    {
        private readonly LevelManager levelManager;
        /// <summary>
        /// Expression-bodied, so each read runs Find.First again and gets the current manager
        /// instance.
        /// </summary>
        private PostProgressManager postProgressManager => Find.First<PostProgressManager>();

        /// <summary>
        /// Instance state that starts false and lasts as long as this command object is kept.
        /// </summary>
        private bool alreadyShownNoInternet = false;

        public ShowPostProgressNewLevelsCommand()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
