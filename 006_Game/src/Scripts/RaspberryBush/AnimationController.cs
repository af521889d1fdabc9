/*
 * Cycles an animator through a list of clip names, one clip per call, and wraps back to the first
 * clip after the last.
 */
using Ixtarex.Engine;
using System.Collections.Generic;
using Ixtarex.Util;

namespace Game.Scripts.RaspberryBush
{
    public class AnimationController
    {
        public Ixtarex.Engine.EmbeddedAnimatorComponent Animator { private get; set; }

        public List<string> AnimationClipNames { private get; set; }

        /// <summary>
        /// Starts at 0 but is advanced before each Play, so the first call plays the second clip,
        /// or the only clip when the list has one.
        /// </summary>
        private int currentAnimationClipIndex = 0;

        private string CurrentAnimationClipName => this.AnimationClipNames[this.currentAnimationClipIndex];
        
        public void SetNextAnimationClip()
        {
            this.currentAnimationClipIndex += 1;
            // Keeps the index in range. With 3 clips, index 2 becomes 3 and then 0. An empty list
            // makes this modulo throw DivideByZeroException.
            this.currentAnimationClipIndex %= this.AnimationClipNames.Count;

            this.Animator.Play(this.CurrentAnimationClipName);
        }
    }
}
