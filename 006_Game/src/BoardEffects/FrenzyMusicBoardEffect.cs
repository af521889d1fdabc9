using Game.Components;
using Ixtarex.Engine;

namespace Game.BoardEffects
{
    /// <summary>
    /// A board effect that plays the frenzy music while it runs; the level end spawns it for the
    /// time of its bonus when the stored settings don't leave the frenzy to the audio manager.
    /// </summary>
    [Component("BoardEffects/FrenzyMusicBoardEffect", false)]
    public class FrenzyMusicBoardEffect : Component
    {
        /// <summary>
        /// How long the frenzy music plays at the level end.
        /// </summary>
        public static Time FrenzyMusicTimeInLevelEnd { get; set; }

        public override void OnStart()
        {
            AudioManager.Instance?.ActivateFrenzy();
        }

        public override void OnStop()
        {
            AudioManager.Instance?.DeactivateFrenzy(AudioManager.Instance.AudioFrenzy);
        }
    }
}
