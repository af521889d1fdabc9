/*
 * A Control holding one public Textfield, textAmount, and a protected handler for the
 * added-to-stage event.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;

namespace UserInterface.MovieClips
{
    public class LevelAmount : Control
    {
        public Textfield textAmount;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LevelAmount() { }

        /// <summary>
        /// The (object, EventArgs) signature fits the standard EventHandler delegate, so this can
        /// be subscribed directly to such an event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnAddedToStage(object sender, EventArgs e) { }
    }
}
