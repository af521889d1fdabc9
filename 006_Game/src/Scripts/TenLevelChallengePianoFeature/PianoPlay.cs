/*
 * Wraps one PianoFeature.Play call as a task. StartTask completes the task with true as soon as
 * Play returns, so awaiting it does not wait for the walk or the key press.
 */
using System.Threading.Tasks;

namespace Game.Scripts.TenLevelChallengePianoFeature
{
    public class PianoPlay
    {
        public Task<bool> Task => taskCompletion.Task;

        private readonly PianoFeature pianoFeature;
        private readonly TaskCompletionSource<bool> taskCompletion;

        public PianoPlay(PianoFeature pianoFeature)
        {
            this.pianoFeature = pianoFeature;
            taskCompletion = new TaskCompletionSource<bool>();
        }

        /// <summary>
        /// Each instance is single use: calling this a second time would run SetResult again, which
        /// throws InvalidOperationException on an already completed source.
        /// </summary>
        public void StartTask()
        {
            pianoFeature.Play();
            CompleteTask();
        }

        private void CompleteTask()
        {
            taskCompletion.SetResult(true);
        }
    }
}
