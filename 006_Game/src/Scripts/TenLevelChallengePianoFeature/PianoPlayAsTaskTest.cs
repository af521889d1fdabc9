/*
 * Inspector verbs that drive PianoFeature through PianoPlay. They first copy the configured
 * current and next key indices onto the feature, then start a play and store the awaited result in
 * IsTaskCompleted.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Threading.Tasks;

namespace Game.Scripts.TenLevelChallengePianoFeature
{
    [Component("Scripts/TenLevelChallenge/PianoPlayAsTaskTest")]
    public class PianoPlayAsTaskTest : Component
    {
        [Property]
        public PianoFeature PianoFeature { private get; set; }

        [Property]
        public int CurrentKeyPositionIndex { private get; set; }

        [Property]
        public int NextKeyPositionIndex { private get; set; }

        [Property]
        public bool IsTaskCompleted { private get; set; }




        [Verb]
        public async void TestPlayAsTask()
        {
            Arrange();

            var pianoPlay = new PianoPlay(PianoFeature);
            pianoPlay.StartTask();
            // Play returns before the task is completed, so this await resumes at once with true.
            IsTaskCompleted = await pianoPlay.Task;

            Assert();
        }

        [Verb]
        public async void TestPlayAsTaskSequence()
        {
            Arrange();

            var pianoPlay = new PianoPlay(PianoFeature);
            pianoPlay.StartTask();
            // Each play is awaited through DelayResult(3000) before the next starts. The second
            // play begins from the current index that the first play's jump handler set, if that
            // jump has happened by then.
            IsTaskCompleted = await pianoPlay.Task.DelayResult(3000);

            pianoPlay = new PianoPlay(PianoFeature);
            pianoPlay.StartTask();
            var completedPianoPlayTask = await pianoPlay.Task.DelayResult(3000);
            IsTaskCompleted = completedPianoPlayTask;

            Assert();
        }

        private void Arrange()
        {
            PianoFeature.CurrentKeyPositionIndex = CurrentKeyPositionIndex;
            PianoFeature.NextKeyPositionIndex = NextKeyPositionIndex;
        }

        private void Assert()
        {

        }
    }
}
