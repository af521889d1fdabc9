using Game.Components;
using Ixtarex.Engine;

namespace UserInterface.Screens
{
    /// <summary>
    /// Switches master sound through the shared SoundManager, which is fetched again on every
    /// access.
    /// </summary>
    public class InfoAudio
    {
        private SoundManager SoundManager
        {
            get { return Ixtarex.Engine.GameApplication.Instance.World.Root.FindComponent<SoundManager>(); }
        }

        private bool isOn;

        public InfoAudio(bool isOn)
        {
            this.isOn = isOn;
        }

        /// <summary>
        /// Whether the sound is shown as on; screens set it from the sound manager when shown.
        /// </summary>
        public bool On
        {
            get { return isOn; }
            set { isOn = value; }
        }

        /// <summary>
        /// Brings the master sound in line with On.
        /// </summary>
        public void UpdateSoundButton()
        {
            if (isOn)
                TurnOn();
            else
                TurnOff();
        }

        public void TurnOn()
        {
            StartActionTurnOn();
        }

        public void TurnOff()
        {
            StartActionTurnOff();
        }

        private void StartActionTurnOn()
        {
            SoundManager.MasterOn();
        }

        private void StartActionTurnOff()
        {
            SoundManager.MasterOff();
        }
    }
}
