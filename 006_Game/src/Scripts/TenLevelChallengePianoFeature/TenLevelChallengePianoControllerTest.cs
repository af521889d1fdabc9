/*
 * Inspector verbs that forward the configured scores and counts to
 * TenLevelChallengePianoController, so each entry point can be tried by hand.
 */
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.TenLevelChallengePianoFeature
{
    [Component("Scripts/TenLevelChallenge/TenLevelChallengePianoControllerTest")]
    public class TenLevelChallengePianoControllerTest : Component
    {
        [Property]
        public TenLevelChallengePianoController Piano { private get; set; }

        [Property]
        public int CurrentScore { private get; set; }

        [Property]
        public int NextScore { private get; set; }

        [Property]
        public int WhitenKeysCount { private get; set; }

        [Verb]
        public void InitWithCurrentScore()
        {
            // For example, CurrentScore 3 makes key position 2 the piano's current key.
            Piano.Init(CurrentScore);
        }

        [Verb]
        public void StartScoringToNextScore()
        {
            // The returned task is not awaited. The verb returns at the first await inside
            // ScoreToNext, and any failure stays in the discarded task.
            Piano.ScoreToNext(NextScore);
        }

        [Verb]
        public void WhitenKeys()
        {
            // WhitenKeysCount must be at least 1; it names the key to tint.
            Piano.WhitenKeys(WhitenKeysCount);
        }

        [Verb]
        public void ResetKeyWhitening()
        {
            // Only the first key is switched back to its default look.
            Piano.ResetKeyWhitening();
        }

        [Verb]
        public void SetCompleted()
        {
            Piano.SetCompleted();
        }

        [Verb]
        public void SetIncompleted()
        {
            Piano.SetIncompleted();
        }
    }
}
