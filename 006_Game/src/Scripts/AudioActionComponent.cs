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

        /// <summary>
        /// Starts the start action on the object's sound actor, when it has one.
        /// </summary>
        public override void OnStart()
        {
            if (OnStartAudioAction != null)
                GameObject.GetComponent<Ixtarex.VSS.AudioActorComponent>()?.StartAction(OnStartAudioAction);
        }
    }
}
