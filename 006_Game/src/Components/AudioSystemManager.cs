using Ixtarex.VSS;

namespace Game.Components
{
    /// <summary>
    /// Stops what the sound system plays: music and effects both play in the default audio
    /// context, whose containers are all stopped.
    /// </summary>
    public class AudioSystemManager
    {
        public static AudioSystemManager Instance { get; } = new AudioSystemManager();

        public void StopMusic()
        {
            VssInteropApi.StopAllContainers(AudioContextComponent.DefaultContextId);
        }

        public void StopSounds()
        {
            VssInteropApi.StopAllContainers(AudioContextComponent.DefaultContextId);
        }
    }
}
