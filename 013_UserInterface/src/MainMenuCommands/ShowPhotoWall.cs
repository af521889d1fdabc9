/*
 * Runs as an asynchronous command that takes a PhotoWall.Parameters argument. It keeps a readonly
 * UIMenu for use when ExecuteAsync runs.
 */
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public class ShowPhotoWall : AsyncCommand<PhotoWall.Parameters>
    {
        /// <summary>
        /// Readonly, so it can be set only during construction.
        /// </summary>
        private readonly UIMenu menu;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowPhotoWall(UIMenu menu)
        {
        }

        /// <summary>
        /// The parameter type is PhotoWall's own nested Parameters class, so callers build it
        /// through that class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync(PhotoWall.Parameters parameter)
        {
        }
    }
}
