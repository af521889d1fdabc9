/*
 * Drives a tank's fill animation from the ratio of current to required balls. Every frame it
 * redisplays the animator at a position scaled into the animator's min-to-max range. It also sets
 * the animator's time scale from the gap between a 0–100 target and that position, times
 * `FillSpeedMultiplier`. Collected balls of the tank's colour fill it one at a time. `Tank` and
 * `FillAnimator` must be set before the first update.
 */
using System;
using System.ComponentModel;
using Ixtarex.Engine;
using Game.Utils;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    [Component("Scripts/LevelMechanics/ColorMixer/TankFiller", false)]
    public class TankFiller : Component, IBallCollectedHandler
    {
        public Tank Tank { private get; set; }

        public EmbeddedAnimatorComponent FillAnimator { private get; set; }

		public float FillSpeedMultiplier { private get; set; }

		public float FillTotalTolerance { private get; set; }

		private float CurrentFillTotal
		{
			get
			{
                // A required count of zero yields 0 instead of dividing by zero.
                return this.Tank.RequiredBallCount == 0
                       ? 0f
                       : this.Tank.CurrentBallCount / (float)this.Tank.RequiredBallCount;
			}
		}

		[Browsable(true)]
		public float FillIdleSpeed
		{
			get
			{
                float currentFillRange = this.FillAnimator.MaxValue - this.FillAnimator.MinValue;
                // For example, min 0, max 50, and 1 of 4 balls gives (0.25 × 50 + 0) / 50 = 0.25.
                return (this.CurrentFillTotal * currentFillRange + this.FillAnimator.MinValue) / this.FillAnimator.MaxValue;
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

            this.UpdateFillAnimatorTimeScale();
        }
    
		public void OnBallCollected(BallColorUtils.BallColor ballColor)
		{
			if (this.Tank.BallColor != ballColor)
				return;

			this.Tank.Fill();
		}

        private void UpdateFillAnimatorTimeScale() {
            // Cache the current ranges.
            float maxTankFill = this.FillAnimator.MaxValue;
            float minTankFill = this.FillAnimator.MinValue;

            // Get the normalized fill.
            float normalizedTankFill = this.CurrentFillTotal;

            // Remap to the 0 - 100 range because the animation is harcoded.
            float fillAnimationRange = 100f;
            // Clamps the ratio-based fill to 0–100: a ratio of 0.25 gives 25.
            float tankFill = Math.Max(0f, Math.Min(normalizedTankFill * fillAnimationRange, fillAnimationRange));

            // Build the current fill of the animation.
            float currentFillRange = maxTankFill - minTankFill;
            // With min 0 and max 50, a ratio of 0.25 gives 12.5, so `targetTankFill` is 25 − 12.5
            // = 12.5.
            float currentTankFill = this.CurrentFillTotal * currentFillRange + minTankFill;
            
            float targetTankFill = tankFill - currentTankFill;
            this.FillAnimator.DisplayNow(currentTankFill);

            // Calculate the speed of the animation.
            float fsm = this.FillSpeedMultiplier;
            // Continuing the example, a multiplier of 2 sets the time scale to 25. A full tank
            // with max 100 and min 0 gives a gap of 0, which stops the animator.
            float timeScale = targetTankFill * fsm; 

            this.FillAnimator.TimeScale = timeScale;
		}
	}
}
