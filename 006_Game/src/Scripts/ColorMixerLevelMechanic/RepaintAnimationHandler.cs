/*
 * Plays a group of particle animators and particle systems for AnimationDuration, then stops them.
 * Each PlayAnimations call restarts everything, cancels the pending stops and schedules a fresh
 * one, so repeated plays run until AnimationDuration after the latest call. OnStart stops
 * everything first so the effects begin idle.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    [Component("Scripts/LevelMechanics/ColorMixer/AnimationHandlers/RepaintAnimatorHandler", false)]
    public class RepaintAnimationHandler : AnimationHandler, 
                                           IFastAccess
    {
        #region Attributes

        [AllowEmpty(false)] public List<EmbeddedAnimatorComponent> ParticleSystemAnimators { private get; set; }
        [AllowEmpty(false)] public List<ParticleSystemComponent> ParticleSystems { private get; set; }
        public Time AnimationDuration { private get; set; }
        
        #endregion

        #region Methods

        public override void OnStart()
        {
            ForceStopAnimations();
        }

        public override void PlayAnimations()
        {
            ForcePlayAnimations();
            // Every scheduled action carries this handler as its notification, so the filter
            // matches all of this handler's pending stops. A cancelled stop leaves the list, and
            // its timer callback then does nothing.
            RemoveAllScheduledStopAnimations();
            ScheduleStopAnimations();
        }

        public override void StopAnimations()
        {
            // Skips the stop work when the effects are already stopped, for example when a
            // scheduled stop fires after a manual stop.
            if (IsPlaying)
            {
                ForceStopAnimations();
            }
        }

        private void ForcePlayAnimations()
        {
            ParticleSystemAnimators.ForEach(PlayAnimator);
            ParticleSystems.ForEach(PlayParticleSystem);
            IsPlaying = true;
        }

        private void ForceStopAnimations()
        {
            ParticleSystemAnimators.ForEach(StopAnimator);
            ParticleSystems.ForEach(StopParticleSystem);
            IsPlaying = false;
        }

        private void RemoveAllScheduledStopAnimations()
        {
            // ToList takes the matches first, because cancelling removes items from the list that
            // is being enumerated.
            FindScheduledActions(e => e.Notification == NotificationAfterDelay.SettleValue(this)).ToList()
                                .ForEach(action =>
                                         {
                                             CancelScheduledAction(action);
                                         });
        }

        private void ScheduleStopAnimations()
        {
            NotifyAfterDelay(AnimationDuration, (e) => StopAnimations());
        }

        #endregion
    }
}
