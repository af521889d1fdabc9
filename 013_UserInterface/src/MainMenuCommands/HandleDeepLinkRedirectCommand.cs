/*
 * An async command for deep-link redirects. Its ExecuteAsync has an empty body and completes at
 * once. NoInlining keeps the JIT from inlining it.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game;
using Game.Scripts.Events;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public class HandleDeepLinkRedirectCommand : Commands.AsyncCommand
    {
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
