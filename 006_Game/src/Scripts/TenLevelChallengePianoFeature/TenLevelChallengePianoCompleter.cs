/*
 * Toggles the piano's completed state. Completing starts the effect and the celebrate animation,
 * and undoing it stops the effect and returns to idle. The isCompleted flag makes repeated calls
 * in the same direction do nothing, so the effect is never restarted twice.
 */
using Ixtarex.Engine;

namespace Game.Scripts.TenLevelChallengePianoFeature
{
    [Component("Scripts/TenLevelChallenge/TenLevelChallengePianoCompleter")]
    public class TenLevelChallengePianoCompleter : Component
    {
        [Property]
        public CharacterIdleController CharacterIdleController { private get; set; }

        [Property]
        public GameObject PianoCompletedFx { private get; set; }

        private bool isCompleted = false;

        public void SetCompleted()
        {
            if (!isCompleted)
            {
                PianoCompletedFx.Start();
                CharacterIdleController.PlayCelebrate();
                isCompleted = true;
            }
        }

        public void SetIncompleted()
        {
            if (isCompleted)
            {
                // The flag is cleared before stopping, so a later SetCompleted plays the effect
                // and the celebration again.
                isCompleted = false;
                PianoCompletedFx.Stop();
                CharacterIdleController.PlayIdle();
            }
        }
    }
}
