/*
 * Plays an obstacle's destroy clip and removes the obstacle when that clip ends. Destroy stores an
 * optional callback and starts "destroy". The animator's clip-end event then switches to "idle",
 * runs the callback and destroys the GameObject.
 */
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

        public override void OnStart()
        {
            Animator.EventHandlers += Animator_EventHandlers;
        }

        public override void OnStop()
        {
            Animator.EventHandlers -= Animator_EventHandlers;
        }

        public void Destroy(Action onComplete = null)
        {
            // A second Destroy call before the clip ends replaces the earlier callback.
            this.onComplete = onComplete;
            Animator.Play("destroy");
        }

        private void Animator_EventHandlers(object sender, AnimatorEventArgs e)
        {
            switch (e.Name)
            {
                case AnimatorEventArgs.ClipEnd: 
                    {
                        var currentClipName = Animator.Clip;
                        switch (currentClipName)
                        {
                            case "destroy":
                                {
                                    Animator.Play("idle");
                                    // The callback runs before the GameObject is destroyed; Beaver
                                    // uses it to complete the task it is awaiting.
                                    onComplete?.Invoke();
                                    this.GameObject.Destroy();
                                    break;
                                }
                            default:
                                // Any other clip reaching its end throws, with the clip name given
                                // as the parameter name.
                                throw new ArgumentException(@"Unknown animation clip", currentClipName);
                        }
                        break;
                    }
            }
        }
    }
}
