using Ixtarex.VSS;

namespace Game.Components
{
    /// <summary>
    /// A sound effect: the sound system's action of its name, started on the world's global audio
    /// actor.
    /// </summary>
    public class SoundEffect
    {
        public string Name { get; }

        public SoundEffect(string name)
        {
            Name = name;
        }

        public void Play()
        {
            Find.First<AudioGlobalActorComponent>()?.StartAction(Name);
        }
    }
}
