using Ixtarex.Engine;

namespace Game.Scripts
{
    [Component("Scripts/AudioActionComponent")]
    public class AudioActionComponent : Component
    {
        /// <summary>
        /// Settable from outside, but readable only inside this component.
        /// </summary>
        public string OnStartAudioAction { private get; set; }

        public override void OnStart()
        {
        }
    }
}
