using Game;
using Game.Analytics;
using Game.DynamicLinks;
using Game.DynamicLinks.DeepLinks;
using Game.Scripts.Events;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    /// <summary>
    /// Declares no members of its own, so its behavior comes from AsyncCommand.
    /// </summary>
    public class HandleDeepLinkRedirectCommand : Commands.AsyncCommand
    {
        
    }
}
