/*
 * Runs as a synchronous Command that finds the first AlbumPageDataHolder component and asks it to
 * rebuild its page data. It takes no parameters and keeps no state between runs.
 */
using System.Runtime.CompilerServices;
using Game.Album;
using Game.DataTables;
using Game.Scripts;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public class ShowAlbumScreen : Command
    {
        /// <summary>
        /// Builds the album's pages anew from the campaign's progress.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Execute()
        {
            // The ?. operator skips the call when Find.First returns null, so running the command
            // before any holder exists does nothing instead of throwing.
            Game.Components.Find.First<AlbumPageDataHolder>()?.UpdateAlbumPageData();
        }

        /// <summary>
        /// A parameterless constructor with nothing to set up, since the command holds no fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowAlbumScreen()
        {
        }
    }
}
