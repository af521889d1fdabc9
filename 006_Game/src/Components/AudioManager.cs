using Ixtarex.Engine;
using Ixtarex.VSS;

namespace Game.Components
{
    /// <summary>
    /// The game's music front: it sets the sound system's variables on the world's global audio
    /// actor. The level end turns the frenzy music on and off through it.
    /// </summary>
    [Component("Components/AudioManager", false)]
    public class AudioManager : Component
    {
        /// <summary>
        /// The last audio manager created.
        /// </summary>
        public static AudioManager Instance { get; private set; }

        /// <summary>
        /// The sound system's variable of the frenzy music.
        /// </summary>
        public string AudioFrenzy { get; set; }

        /// <summary>
        /// The sound system's variable of the frenzy music's intro.
        /// </summary>
        public string AudioFrenzyIntro { get; set; }

        protected override void OnCreate()
        {
            Instance = this;
        }

        public void ActivateFrenzy()
        {
            Find.First<AudioGlobalActorComponent>()?.SetVariable(AudioFrenzy, 1f);
        }

        public void DeactivateFrenzy(string frenzy)
        {
            Find.First<AudioGlobalActorComponent>()?.SetVariable(frenzy, 0f);
        }
    }
}
