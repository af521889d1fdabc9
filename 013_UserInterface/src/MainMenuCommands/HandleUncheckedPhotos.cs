/*
 * Opens the photo wall with the first-time title and description and calls Execute when that menu
 * is destroyed. HandleUncheckedPhotosAsync returns as soon as the wall is shown, and the follow-up
 * waits on the Destroyed event.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game;
using Game.Components;
using Game.Localization;
using Game.Narrative;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public class HandleUncheckedPhotos : AsyncCommand
    {
        private readonly ShowPhotoWall showPhotoWall;

        public HandleUncheckedPhotos(ShowPhotoWall showPhotoWall)
        {
            this.showPhotoWall = showPhotoWall;
        }

        private async Task HandleUncheckedPhotosAsync()
        {
            Progression progression = PlayerSave.Progression;
            NarrativePhotoData uncheckedPhoto;

            // The two true flags go straight into PhotoWall.Parameters. The returned menu must not
            // be null, because the handler below subscribes to it.
            UIMenu photoWall = showPhotoWall.Execute(new PhotoWall.Parameters(Translations.PHOTOWALL_FIRST_TITLE, Translations.PHOTOWALL_FIRST_DESCRIPTION, true, true));
            photoWall.Destroyed += (o, e) =>
            {
                Execute();
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
