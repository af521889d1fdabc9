using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game.Components;
using Game.Components.CampaignMap;
using UserInterface.Commands;
using UserInterface.Components;

namespace UserInterface.MainMenuCommands
{
    /// <summary>
    /// Loads the level the player has selected from the levels menu for the correct game mode.
    /// </summary>
    public class SwitchLocationCommand : AsyncCommand
    {
        public SwitchLocationCommand()
        {
        }

        /// <summary>
        /// The location name is read when this runs, so the map's active location must already be
        /// set.
        /// </summary>
        private async Task LoadSpecialLevel()
        {
            var map = Find.First<Map>();
            await InnerLoadLevel(map.ActiveLocationName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
