/*
 * Implements the piano side of the ten level challenge. A score maps to key number score and to
 * key position index score minus one. ScoreToNext walks the character to the key for the new score
 * while, after a one-step delay, that key is tinted. Once both are done the key goes back to its
 * default look. The other members forward to the key colouring and completion components.
 */
using Ixtarex.Engine;
using System;
using System.Threading.Tasks;
using Timer = Ixtarex.Engine.ScriptedTimer;

namespace Game.Scripts.TenLevelChallengePianoFeature
{
    [Component("Scripts/TenLevelChallenge/TenLevelChallengePianoController")]
    public class TenLevelChallengePianoController : Component, ITenLevelChallengePianoController
    {
        [Property]
        public PianoFeature PianoFeature { private get; set; }

        [Property]
        public PianoKeyColoring PianoKeyColoring { private get; set; }

        [Property]
        public TenLevelChallengePianoCompleter PianoCompleter { private get; set; }

        #region Public part

        public int Score { get; private set; }
        public int KeyCount { get; private set; }

        public void Init(int score)
        {
            Score = score;
            KeyCount = Score;
            // For example, a score of 3 sets KeyCount to 3 and the feature's current index to 2.
            PianoFeature.CurrentKeyPositionIndex = KeyCount - 1;
        }

        public async Task<bool> ScoreToNext(int nextScore)
        {
            ChecKeyPositionValidity(nextScore, nameof(ScoreToNext));
            var delayInSeconds = 0;

            var playPianoTask = PlayPiano(delayInSeconds, nextScore);
            var whitenKeysTask = KeyWhitening(1, nextScore);
            // Both tasks start before either is awaited, so the walk and the tinting overlap.
            // KeyCount is updated inside PlayPiano, before its task is awaited.
            await Task.WhenAll(playPianoTask, whitenKeysTask);

            // By now KeyCount equals nextScore, so the key that was just tinted is reset. For
            // example, nextScore 5 tints key 5 and then returns key 5 to default.
            PianoKeyColoring.SwitchToDefaultKey(KeyCount);
            return true;

            async Task<bool> PlayPiano(int delaySeconds, int keyCount)
            {
                await Timer.WaitAsync(delaySeconds);
                PianoFeature.NextKeyPositionIndex = keyCount - 1;
                var pianoPlay = new PianoPlay(PianoFeature);
                pianoPlay.StartTask();
                KeyCount = keyCount;
                return await pianoPlay.Task;
            }

            async Task<bool> KeyWhitening(int delaySeconds, int keyCount)
            {
                await Timer.WaitAsync(delaySeconds);
                PianoKeyColoring.SwitchToColoredKey(keyCount);
                return true;
            }
        }

        public void WhitenKeys(int keyCount)
        {
            ChecKeyPositionValidity(keyCount, nameof(WhitenKeys));
            // keyCount is validated, then the matching key is tinted.
            PianoKeyColoring.SwitchToColoredKey(keyCount);
        }

        public void ResetKeyWhitening()
        {
            var keyNb = 1;
            PianoKeyColoring.SwitchToDefaultKey(keyNb);
        }

        public void SetCompleted() { PianoCompleter.SetCompleted(); }
        public void SetIncompleted() { PianoCompleter.SetIncompleted(); }

        private void ChecKeyPositionValidity(int keyCount, string entryName)
        {
            if (keyCount < 1)
            {
                // Inside the async ScoreToNext this exception is stored in the returned task
                // rather than thrown to the caller directly.
                throw new Exception($"PianoChallengeController / {entryName}: keyCount < 1");
            }
        }

        #endregion
    }
}
