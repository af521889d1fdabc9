using JetBrains.Annotations;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System;

namespace Game.Scripts.Beaver
{    
    [Component("Scripts/Obstacle", false), UsedImplicitly]
    public class Obstacle : Component, IFastAccess
    {
        [ComponentReference]
        public EmbeddedAnimatorComponent Animator { private get; set; }
        private Action onComplete;

        /// <summary>
        /// Only the last callback passed is kept. It runs when the destroy clip finishes.
        /// </summary>
        public void Destroy(Action onComplete = null)
        {
            this.onComplete = onComplete;
            Animator.Play("destroy");
        }

        private void Animator_EventHandlers(object sender, AnimatorEventArgs e)
        {
            switch (e.Type)
            {
                case AnimatorEventArgs.EventType.Progress:
                    return;
                // For "destroy" this plays idle, calls the callback, then removes the object. The
                // callback runs while the object still exists.
                case AnimatorEventArgs.EventType.ClipFinished: 
                    {
                        var currentClipName = ((EmbeddedAnimationClip)e.ControllerClip).Name;
                        switch (currentClipName)
                        {
                            case "destroy":
                                {
                                    Animator.Play("idle");
                                    onComplete?.Invoke();
                                    Destroy(this.GameObject);
                                    break;
                                }
                            default:
                                // Any other finished clip throws, so new clips on this animator
                                // need their own case.
                                throw new ArgumentException(@"Unknown animation clip", currentClipName);
                        }
                        break;
                    }
            }
        }
    }
}
