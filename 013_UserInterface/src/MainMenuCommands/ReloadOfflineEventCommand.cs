/*
 * Reloads the context and, once that reload finishes, starts the offline event screen. The show
 * call is not awaited, so ExecuteAsync completes without waiting for it.
 */
using System.Threading.Tasks;
using Game;
using Game.Online;
using Game.SaveData;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public class ReloadOfflineEventCommand : AsyncCommand
    {
        public ReloadOfflineEventCommand()
        {
        }

        public override async Task ExecuteAsync()
        {
            await new ReloadNgmContextCommand().Execute();

            new ShowOfflineEvent().Execute();
        }
    }
}
