/*
 * Declares an animator component registered under the path "Animations/IdleAnimator" that keeps
 * one clip name, a list of further clip names and a percentage, and overrides the start, stop and
 * event hooks of BaseAnimatorComponent.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Characters.Animators
{
    [Component("Animations/IdleAnimator")]
    public class IdleAnimatorComponent : BaseAnimatorComponent
    {
        private string idleClipName;
        private List<string> randomClipNames;
        private int percentageOfRandomClipOnIdleEnd;

        public string IdleClipName { set {} }
        public List<string> RandomClipNames { set {} }
        /// <summary>
        /// The attribute bounds this percentage to 0 through 100.
        /// </summary>
        [Range(0, 100)]
        public int PercentageOfRandomClipOnIdleEnd { set {} }

        private System.Collections.Generic.IEnumerator<string> randomClips;

        protected override void SetUpOnStart() {}

        protected override void TearDownOnStop() {}

        protected override void HandleEvent(AnimatorEventArgs e) {}
    }
}
