using Game.Components;
using Ixtarex.VSS;

namespace Game.Scripts.Utilities
{
    /// <summary>
    /// Plays the game's sound effects through the world's global audio actor.
    /// </summary>
    public class SFX
    {
        public static SFX Instance { get; } = new SFX();

        /// <summary>
        /// Starts the sound action of that label; false when the world has no audio actor to play it.
        /// </summary>
        public bool PlayEvent(string actionLabel)
        {
            AudioGlobalActorComponent actor = Find.First<AudioGlobalActorComponent>();
            actor?.StartAction(actionLabel);
            return actor != null;
        }
    }
}
