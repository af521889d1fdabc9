using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Display;
using System.Diagnostics;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Aspects;
using UserInterface.Components;
using Ixtarex.Engine;
using Game.Components;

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
                isInPauseMenuValue = value;
            }
        }

        /// <summary>
        /// Shows the switch as the sound manager holds it.
        /// </summary>
        public void UpdateSoundFrame()
        {
            SetState(GameApplication.Instance.World.Root.FindComponent<SoundManager>().IsMusicEnabled);
        }

        /// <summary>
        /// The line across the icon shows while the music is off.
        /// </summary>
        private void SetState(bool enabled)
        {
            if (line != null)
                line.visible = !enabled;
        }

        /// <summary>
        /// Replaces UIButton's tap handler; the base behaviour runs only if base.OnTap is called.
        /// </summary>
        protected override void OnTap(object sender, TouchEventArgs touchEvent)
        {
            // A tap switches the music in the sound manager, which keeps the choice.
            var soundManager = GameApplication.Instance.World.Root.FindComponent<SoundManager>();
            soundManager.IsMusicEnabled = !soundManager.IsMusicEnabled;
            SetState(soundManager.IsMusicEnabled);
        }
    }
}
