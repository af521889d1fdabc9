/*
 * Declares an asynchronous command with a parameterless constructor. Through private get-only
 * properties it holds a Progression and a PlayerSave, which are available to ExecuteAsync.
 */
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Game;
using Game.Components;
using Game.Tracking;
using UserInterface.Commands;

namespace UserInterface.MainMenuCommands
{
    public class ShowDynamicVoidReached : AsyncCommand
    {
        /// <summary>
        /// The lower-case property names stand as declared. Both properties are get-only and can be
        /// set only in the constructor.
        /// </summary>
        private Progression progression { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        private PlayerSave playerSave { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowDynamicVoidReached()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
