/*
 * The button for a degrading win-streak social event. On each status update from the base class, a
 * running event shows the icon and hit zone, subscribes once to the event's current-tier stream
 * and restarts the countdown from the remaining duration. Every value from that stream restarts
 * the countdown again. A stopped event or disposal ends the subscription. ShowReward plays a tween
 * and launches the event's reward graphic along a circular path.
 */
using System;
using Game;
using Game.SocialEvents;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Game.SocialEvents.ConcreteEvents;
using Color = Ixtarex.Engine.Color;

namespace UserInterface.MovieClips
{
    public class ButtonDegradingWinStreak : SocialEventButton<DegradingWinStreakEvent>
    {
        public MovieClip hitzone;
        public MovieClip bg;
        public MovieClip iconReward;
        public MovieClip effectContainer;
        public MovieClip iconContainer;

        /// <summary>
        /// Holds the tier subscription; null means not subscribed, which keeps a second status
        /// update from subscribing twice.
        /// </summary>
        IDisposable scoreChanged;

        public ButtonDegradingWinStreak()
        {
        }

        public override void Dispose()
        {
            // The subscription ends before base disposal, so no later tier change reaches this
            // button.
            StopUpdateStatusOnScoreChanged();
            base.Dispose();
        }

        public void LoadIconReward()
        {
            iconReward.ContentPath = Event.Definition.Icon;
        }

        protected override void UpdateStatus()
        {
            bool eventActive = Event?.IsRunning ?? false;
            
            iconContainer.Visible = eventActive;
            hitzone.Visible = eventActive;

            if (eventActive)
            {
                StartUpdateStatusOnScoreChanged();
                OnEventChanged(Event);
            }
            else
                StopUpdateStatusOnScoreChanged();
        }

        private void OnEventChanged(DegradingWinStreakEvent degradingWinStreakEvent)
        {
            // Each call re-initializes the timer with the event's current remaining duration,
            // without days, and starts it.
            timer.Init(degradingWinStreakEvent.RemainingDuration, showDays: false);
            timer.Start();
        }


        void StartUpdateStatusOnScoreChanged()
        {
            if (scoreChanged is null)
                scoreChanged = Event.CurrentTierObs.Source.Subscribe(OnScoreChanged);
        }

        void StopUpdateStatusOnScoreChanged()
        {
            scoreChanged?.Dispose();
            scoreChanged = null;
        }

        /// <summary>
        /// The tier value itself is ignored; any change only restarts the timer.
        /// </summary>
        void OnScoreChanged(Int32 score)
        {
            OnEventChanged(Event);
        }

        public void ShowReward(TweenCancellationToken tweenCancellationToken)
        {
            // Flight time in milliseconds and travel distance in pixels for the projectile.
            const Double kDurationInMs = 1500.0;
            const Double kTravelDistanceInPx = 250.0;
            this.PlayTween();
            var core = DataManager.GetSocialEventDefinition(Event.Definition.Id).CoreBehaviourDefinition;
            this.StartFLProjectileToMove(
                FLAssetManager.instance.LoadGameObject(core.RewardGFX),
                kDurationInMs,
                Projectile.Trajectory.CircularRotate,
                Projectile.TargetType.Trigger,
                false,
                kTravelDistanceInPx);
        }
    }
}
