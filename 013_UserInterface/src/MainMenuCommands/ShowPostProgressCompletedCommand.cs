/*
 * Defines an asynchronous command that resolves the PostProgressManager once, at construction,
 * through Find.First. It keeps that manager alongside a LevelManager field for use when the
 * command runs.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game.Components;
using Game.Levels;
using Game.Localization;
using Game.PostProgress;
using Ixtarex.Engine;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public class ShowPostProgressCompletedCommand : AsyncCommand
    {
        private readonly LevelManager levelManager;
        private readonly PostProgressManager postProgressManager;

        public ShowPostProgressCompletedCommand()
        {
            // The lookup runs only here, so the command keeps whichever PostProgressManager
            // instance exists when it is constructed, not one created later.
            postProgressManager = Find.First<PostProgressManager>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
