using System.Linq;
using Ixtarex.Engine;
using Ixtarex.VSS;

namespace Game.Components
{
    /// <summary>
    /// The game's audio front: it starts the sound system's actions and sets its variables on the
    /// world's audio actors. The level end turns the frenzy music on and off through it, the map
    /// its ambient sound, the characters their sound events.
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

        /// <summary>
        /// Starts the sound event's action on the global audio actor.
        /// </summary>
        public void OnEvent(string eventName)
        {
            Find.First<AudioGlobalActorComponent>()?.StartAction(eventName);
        }

        /// <summary>
        /// Whether the world has an audio actor of the label.
        /// </summary>
        public bool HasActor(string actorLabel)
        {
            return FindActor(actorLabel) != null;
        }

        /// <summary>
        /// Starts the action on the audio actor of the label; nothing when there is none.
        /// </summary>
        public void PerformAction(string actorLabel, string actionLabel)
        {
            FindActor(actorLabel)?.StartAction(actionLabel);
        }

        private static AudioActorComponent FindActor(string actorLabel)
        {
            return Find.AllWithInterface<AudioActorComponent>().FirstOrDefault(actor => VssInteropApi.GetActorLabel(actor.Id) == actorLabel);
        }
    }
}
