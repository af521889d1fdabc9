using Ixtarex.Engine;
using System.Collections.Generic;
using Ixtarex.Util;

namespace Game.Scripts.RaspberryBush
{
    public class AnimationController
    {
        public Ixtarex.Engine.EmbeddedAnimatorComponent Animator { private get; set; }

        public List<string> AnimationClipNames { private get; set; }

        private int currentAnimationClipIndex = 0;

        private string CurrentAnimationClipName => this.AnimationClipNames[this.currentAnimationClipIndex];
        
        public void SetNextAnimationClip()
        {
            this.currentAnimationClipIndex += 1;
            // Wraps at Count - 1: with 4 clips the index runs 1, 2, 0, 1, so index 3 is never
            // played here. A single clip divides by zero and throws.
            this.currentAnimationClipIndex %= (this.AnimationClipNames.Count - 1);

            this.Animator.Play(this.CurrentAnimationClipName);
        }
    }
}
