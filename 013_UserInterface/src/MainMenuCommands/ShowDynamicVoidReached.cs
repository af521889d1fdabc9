using System.Runtime.CompilerServices;
using Game;
using Game.Components;
using Game.Tracking;
using Ixtarex.CaptainPlanet.Api.Utilities;
using UserInterface.Commands;

namespace UserInterface.MainMenuCommands
{
    public class ShowDynamicVoidReached : AsyncCommand
    {
        /// <summary>
        /// Both properties are get-only and can only be assigned in the constructor.
        /// </summary>
        private Progression progression { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        private PlayerSave playerSave { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowDynamicVoidReached()
        {
        }
    }
}
