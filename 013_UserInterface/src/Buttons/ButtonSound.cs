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
    public class ButtonSound : UIButton, IFastAccess
    {
        /// <summary>
        /// The attribute keeps this field out of debugger variable windows.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isInPauseMenuValue;

        public MovieClip bg;
        public MovieClip icon;
        public MovieClip line;

        /// <summary>
        /// Set-only; callers can set the pause-menu flag but not read it back.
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
            SetState(GameApplication.Instance.World.Root.FindComponent<SoundManager>().IsSfxAmbEnabled);
        }

        /// <summary>
        /// The line across the icon shows while the sound effects are off.
        /// </summary>
        private void SetState(bool enabled)
        {
            if (line != null)
                line.visible = !enabled;
        }

        /// <summary>
        /// Overrides UIButton's tap handler; the base version runs only through base.OnTap.
        /// </summary>
        protected override void OnTap(object sender, TouchEventArgs touchEvent)
        {
            // A tap switches the sound effects in the sound manager, which keeps the choice.
            var soundManager = GameApplication.Instance.World.Root.FindComponent<SoundManager>();
            soundManager.IsSfxAmbEnabled = !soundManager.IsSfxAmbEnabled;
            SetState(soundManager.IsSfxAmbEnabled);
        }
    }
}
