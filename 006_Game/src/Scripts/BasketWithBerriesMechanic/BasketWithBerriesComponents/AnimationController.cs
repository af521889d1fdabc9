/*
 * Plays the basket's collect clip once, without looping, and starts the Berry_Collect audio
 * action. The animator, clip name and delay are set first through write-only properties.
 * PlayCollectAnimation then plays the clip at once when the delay is zero, or otherwise hands the
 * play to the world's TimeManager with that delay.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.BasketWithBerriesMechanic.BasketWithBerriesComponents
{
    public class AnimationController 
    {
        private EmbeddedAnimatorComponent animator;
        private string collectClipName;
        private Time collectClipDelay;

        public EmbeddedAnimatorComponent Animator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => animator = value;
        }

        public string CollectClipName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => collectClipName = value;
        }

        public Time CollectClipDelay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => collectClipDelay = value;
        }

        public void PlayCollectAnimation()
        {
            if (collectClipDelay.IsZero)
            {
                PlayCollectAnimationImmediately();
            }
            else
            {
                GameApplication.Instance.World.TimeManager.Add(collectClipDelay, PlayCollectAnimationImmediately);
            }
        }

        private void PlayCollectAnimationImmediately()
        {
            animator.Loop = false;
            animator.Play(collectClipName);
            // The null-conditional call skips the sound when no audio global actor is found, while
            // the clip still plays.
            Game.Components.Find.First<Ixtarex.VSS.AudioGlobalActorComponent>()?.StartAction("Berry_Collect");
        }
    }
}
