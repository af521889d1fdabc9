/*
 * Defines an asynchronous command with on-demand access to the Progression and PlayerSave
 * components. Both are looked up through Find.First each time they are read.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;
using Game.Components;

namespace UserInterface.MainMenuCommands
{
    public class ShowStaticVoicReached : AsyncCommand
    {
        /// <summary>
        /// No instance is kept; each read finds the current component.
        /// </summary>
        private Progression progression => Find.First<Progression>();
        private PlayerSave playerSave => Find.First<PlayerSave>();

        public ShowStaticVoicReached()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
