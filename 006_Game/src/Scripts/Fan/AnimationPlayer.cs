using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Ixtarex.Engine;

namespace Game.Scripts.Fan
{
    /// <summary>
    /// The component's job is to update the animations of the Animator component.
    /// </summary>
    public class AnimationPlayer
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EmbeddedAnimatorComponent animator;

        // The name of the animations for the Animator component
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<string> animationClipNames;

        // The index of the current animation
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int currentAnimationClipIndex;

        public EmbeddedAnimatorComponent Animator
        {
            set
            {
                animator = value;
            }
        }

        // The names of the animations that will be played for every hit
        public List<string> AnimationClipNames
        {
            set
            {
                animationClipNames = value;
            }
        }

        [Browsable(true)]
        public int CurrentAnimationClipIndex
        {
            set
            {
                currentAnimationClipIndex = value;
            }
        }

        // Called by the Fan component, for changing the current animation
        public void PlayNextAnimation()
        {
            // The index advances before playing, so from index 0 with three clips the first call
            // plays clip 1, not clip 0.
            UpdateCurrentAnimationClipIndex();
            PlayCurrentAnimationClip();
        }

        // Handle wrap from the last animation to the first one
        private void UpdateCurrentAnimationClipIndex()
        {
            // With no clips the modulo below would divide by zero, so the index is left unchanged.
            if (animationClipNames.Count <= 0)
            {
                return;
            }
            // Example with three clips: index 2 becomes (2 + 1) % 3 = 0.
            CurrentAnimationClipIndex = (currentAnimationClipIndex + 1) % animationClipNames.Count;
        }

        // Call the actual playing of the animations on the Animator component
        private void PlayCurrentAnimationClip()
        {
            if (animationClipNames.Count <= 0)
            {
                return;
            }
            // The index must be below the list's Count; a larger value set through
            // CurrentAnimationClipIndex would throw here.
            var currentAnimationClipName = animationClipNames[currentAnimationClipIndex];
            // The animator has to handle the message name gowirePlayAnimation exactly as written.
            animator.SendMessage("gowirePlayAnimation", currentAnimationClipName);
        }
    }
}
