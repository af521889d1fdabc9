/*
 * Declares an internal asynchronous command built from a sequence of IScoreChangeAnimation
 * objects, which it keeps as its only state for ExecuteAsync.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Commands;

namespace UserInterface.MainMenuCommands
{
    internal class ShowEventScoreChanges : AsyncCommand
    {
        /// <summary>
        /// An IEnumerable may be a lazy query, so enumerating it more than once can rerun that
        /// query and yield different items.
        /// </summary>
        private IEnumerable<IScoreChangeAnimation> animators;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowEventScoreChanges(IEnumerable<IScoreChangeAnimation> animators)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
