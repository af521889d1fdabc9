/*
 * Plays a randomly chosen idle animation after a random delay, then schedules the next one
 * whenever the activator reports that an animation completed or was interrupted. Activation
 * subscribes to the activator's two events and schedules the first idle at once. Deactivation
 * unsubscribes and clears IsPlaying. Each scheduled call picks one name from IdleEventNames and
 * passes it to the activator's Trigger. The pending scheduled action is kept in delayedAction so
 * that a reschedule can drop it.
 */
using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;
using Random = Game.Random;

namespace Game.Scripts
{
    public partial class RandomIdleAnimationPlayer : Component
    {
        [Component("Scripts/AnimationSequenceSelector")]
        public AnimationActivator AnimationActivator { set; private get; }

        public List<string> IdleEventNames { set; private get; }
        
        public Ixtarex.Engine.Range<float> PlayIntervalSec { set; private get; }
        
        public bool IsPlaying { get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private set; }

        private Component delayedAction;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnActivate()
        {
            ListenAnimationActivator(true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public override void OnDeactivate()
        {
            ListenAnimationActivator(false);
            StopRandomIdleAnimations();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void ListenAnimationActivator(bool listen)
        {
            // With no activator set, nothing is subscribed and no idle is ever scheduled.
            if (AnimationActivator != null)
            {
                if (listen)
                {
                    AnimationActivator.AnimationCompleteEvent += PlayRandomIdleAnimations;
                    AnimationActivator.AnimationInterruptEvent += OnAnimationInterrupted;

                    PlayRandomIdleAnimations();
                }
                else
                {
                    AnimationActivator.AnimationCompleteEvent -= PlayRandomIdleAnimations;
                    AnimationActivator.AnimationInterruptEvent -= OnAnimationInterrupted;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void PlayRandomIdleAnimations()
        {
            // A null or empty name list ends the cycle here, before anything is scheduled.
            if (IdleEventNames == null || IdleEventNames.Count <= 0) return;
            // The pending action is destroyed only while IsPlaying is false. Once an idle has been
            // triggered the flag stays true until deactivation, so later reschedules leave the
            // earlier scheduled action in place.
            if (delayedAction != null && IsPlaying == false) 
                delayedAction.Destroy();
            
            TriggerRandomIdleEventNameDelayed();
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void TriggerRandomIdleEventNameDelayed()
        {
            // The delay in seconds is drawn from the PlayIntervalSec range, e.g. Min 2 and Max 6
            // gives a wait somewhere between 2 and 6 seconds.
            var nextPlayTimeSec = Random.Range(PlayIntervalSec.Min, PlayIntervalSec.Max);
            delayedAction = World.Scheduler.Schedule(TriggerRandomIdleEventName, System.TimeSpan.FromSeconds(nextPlayTimeSec));
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void TriggerRandomIdleEventName()
        {
            IsPlaying = true;
            
            // System.Random.Next excludes its upper bound, so with three names the index is 0, 1
            // or 2.
            var randomEventNameIdx = new System.Random().Next(0, IdleEventNames.Count);
            var randomEventName = IdleEventNames[randomEventNameIdx];
            _ = AnimationActivator.Trigger(randomEventName);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void StopRandomIdleAnimations()
        {
            IsPlaying = false;
        }

        /// <summary>
        /// An idle animation cut off by another clip schedules the next one, as a completed one does.
        /// </summary>
        private void OnAnimationInterrupted()
        {
            PlayRandomIdleAnimations();
        }
    }
}
