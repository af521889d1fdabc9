/*
 * Registers "Animations/SequenceAnimator", a BaseAnimatorComponent holding an ordered list of clip
 * names, loop and reset-on-activate flags, and a running index. It overrides activation, start,
 * stop and event hooks, with a public Reset and a private TryPlayNext.
 */
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Characters.Animators
{
    [Component("Animations/SequenceAnimator")]
    public class SequenceAnimatorComponent : BaseAnimatorComponent
    {
        private List<string> sequence;
        private bool loopOnEnd;
        private bool resetOnActivate;
        /// <summary>
        /// Starts at 0 because int fields default to zero.
        /// </summary>
        private int nextClipIdx;

        public List<string> Sequence { set {} }
        public bool LoopOnEnd { set {} }
        public bool ResetOnActivate { set {} }

        public override void OnActivate() {}

        protected override void SetUpOnStart()
        {
        }

        protected override void TearDownOnStop()
        {
        }

        public void Reset()
        {
        }

        protected override void HandleEvent(AnimatorEventArgs e)
        {
        }

        private void TryPlayNext()
        {
        }
    }
}
