using Game.Components;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Plays the game's sound actions through the audio actor on its object.
    /// </summary>
    [Component("Scripts/AudioController")]
    public class AudioController : Component
    {
        public static AudioController Instance => Find.First<AudioController>();

        public void Play(string action)
        {
            if (action != null)
                GameObject.GetComponent<Ixtarex.VSS.AudioActorComponent>()?.StartAction(action);
        }
    }
}
