/*
 * Score display settings for the progress bar: a required embedded animator and an integer score,
 * each stored through a setter-only property into a private field.
 */
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.SocialEvents.ConcreteEvents.TenLevelChallengeEvent.ProgressBar
{
    [Component("Social Events/10 Level Challenge/Progress Bar/Score Controller", false)]
    public class ScoreController : Ixtarex.Engine.Component
    {
        private EmbeddedAnimatorComponent animatorComponent;
        private int score;

        [AllowNull(false)]
        public EmbeddedAnimatorComponent AnimatorComponent { set => animatorComponent = value; }
        public int Score { set => score = value; }

        private void PlayAudio(string actionLabel) { }

        /// <summary>
        /// Idle, Progress and Reset are the only states defined.
        /// </summary>
        private enum State
        {
            Idle,
            Progress,
            Reset
        }
    }
}
