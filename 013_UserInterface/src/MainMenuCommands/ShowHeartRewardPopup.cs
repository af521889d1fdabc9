/*
 * Declares an internal asynchronous command with no fields and a parameterless constructor. Its
 * behaviour lies in the ExecuteAsync override.
 */
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Game;
using UserInterface.Commands;
using UserInterface.Components;

namespace UserInterface.MainMenuCommands
{
    internal class ShowHeartRewardPopup : AsyncCommand
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowHeartRewardPopup()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
