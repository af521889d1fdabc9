using Game.Components;
using Game.Scripts.ColorMixerLevelMechanic;
using Ixtarex.Collections;
using System.Runtime.CompilerServices;

namespace UserInterface.Utils
{
    /// <summary>
    /// Handles comming and going of Ixtarex.Engine.UI.Controls.Dialogs.
    /// Used to block/unblock Input
    /// </summary>
    public class UIInputBlocker : InputBlocker
    {
        /// <summary>
        /// Base hook for when input becomes available again. It pairs with InputBlocked below.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        protected override void InputAvailable()
        {
           
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        protected override void InputBlocked()
        {
            
        }
    }
}
