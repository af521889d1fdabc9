using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Display;
using System.Diagnostics;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Aspects;
using UserInterface.Components;

namespace UserInterface.Buttons
{
    public class ButtonMusic : UIButton, IFastAccess
    {
        /// <summary>
        /// The attribute hides this field from debugger variable windows.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isInPauseMenuValue;

        public MovieClip bg;
        public MovieClip icon;
        public MovieClip line;

        /// <summary>
        /// Set-only, so the pause-menu flag cannot be read from outside.
        /// </summary>
        public bool isInPauseMenu
        {
            set
            {
            }
        }

        private void SetState(bool enabled)
        {
        }

        /// <summary>
        /// Replaces UIButton's tap handler; the base behaviour runs only if base.OnTap is called.
        /// </summary>
        protected override void OnTap(object sender, TouchEventArgs touchEvent)
        {
        }
    }
}
