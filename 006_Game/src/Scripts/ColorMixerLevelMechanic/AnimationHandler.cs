using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    /// <summary>
    /// Base for handlers that play or stop animators and particle systems. The helpers skip null
    /// components, so optional slots may stay empty.
    /// </summary>
    public abstract class AnimationHandler : Component,
                                             IFastAccess
    {
        #region Attributes

        /// <summary>
        /// Only subclasses set this; the base helpers never change it.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public bool IsPlaying { protected set; get; }

        #endregion

        #region Methods

        public abstract void PlayAnimations();

        public abstract void StopAnimations();

        protected void PlayAnimator(EmbeddedAnimatorComponent animator)
        {
            if (animator != null)
            {
                animator.Play();
            }
        }

        /// <summary>
        /// Stopping stops the animator rather than pausing it.
        /// </summary>
        protected void StopAnimator(EmbeddedAnimatorComponent animator)
        {
            if (animator != null)
            {
                animator.Stop();
            }
        }

        protected void PlayParticleSystem(ParticleSystemComponent partileSystem)
        {
            if (partileSystem != null)
            {
                partileSystem.BirthEnabled = true;
            }
        }

        /// <summary>
        /// Stopping resets the particle system's emitter.
        /// </summary>
        protected void StopParticleSystem(ParticleSystemComponent partileSystem)
        {
            if (partileSystem != null)
            {
                partileSystem.Restart();
            }
        }

        #endregion

        /// <summary>
        /// A call the handler scheduled after a delay, and the notification it was scheduled with.
        /// </summary>
        protected class ScheduledAction
        {
            public object Notification { get; set; }
        }

        /// <summary>
        /// The notifications a handler schedules after a delay.
        /// </summary>
        protected static class NotificationAfterDelay
        {
            /// <summary>
            /// The notification of the handler's calls after a delay: the handler itself.
            /// </summary>
            public static object SettleValue(AnimationHandler handler) => handler;
        }

        private readonly List<ScheduledAction> scheduledActions = new List<ScheduledAction>();

        /// <summary>
        /// Calls back once the delay has passed on the world's clock, unless the call is cancelled
        /// first or the handler's object is destroyed.
        /// </summary>
        protected ScheduledAction NotifyAfterDelay(Time delay, Action<ScheduledAction> callback)
        {
            var action = new ScheduledAction { Notification = NotificationAfterDelay.SettleValue(this) };
            scheduledActions.Add(action);
            GameApplication.Instance.World.TimeManager.Add(delay, () =>
            {
                if (scheduledActions.Remove(action))
                {
                    callback(action);
                }
            }, GameObject);
            return action;
        }

        /// <summary>
        /// The calls scheduled and not yet run or cancelled that match.
        /// </summary>
        protected IEnumerable<ScheduledAction> FindScheduledActions(Func<ScheduledAction, bool> match)
        {
            return scheduledActions.Where(match);
        }

        protected void CancelScheduledAction(ScheduledAction action)
        {
            scheduledActions.Remove(action);
        }
    }
}
