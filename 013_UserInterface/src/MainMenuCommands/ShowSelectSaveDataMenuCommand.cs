using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game;
using Game.Components.CampaignMap;
using Ixtarex.Engine;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public class ShowSelectSaveDataMenuCommand : AsyncCommand
    {
        private readonly UIMenu menu;

        /// <summary>
        /// The menu to act on comes from the caller and stays fixed for the command's lifetime.
        /// </summary>
        public ShowSelectSaveDataMenuCommand(UIMenu menu)
        {
            this.menu = menu;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
