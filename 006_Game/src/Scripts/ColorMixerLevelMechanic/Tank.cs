/*
 * Tracks how many balls of one colour a tank still needs and mirrors that count on a label, a
 * material and tick-mark animations. Each count or colour change immediately refreshes the label
 * and material through its setter. A full tank shows the fade-in tick; any other increase plays
 * the fade-out. `LabelTextFader`, `MaterialBallColorHandler` and both animator handlers must be
 * assigned, because the setters use them without null checks.
 */
using Game.Utils;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    [Component("Scripts/LevelMechanics/ColorMixer/Tank", false)]
    public class Tank : Component
    {
		private uint requiredBallCount;
		private uint currentBallCount;
		private BallColorUtils.BallColor ballColor;

        public LabelTextFader LabelTextFader { private get; set; }

        public AnimatorHandler TickMarkFadeInAnimatorHandler { private get; set; }

        public AnimatorHandler TickMarkFadeOutAnimatorHandler { private get; set; }

        public MaterialBallColorHandler MaterialBallColorHandler { private get; set; }

		public BallColorUtils.BallColor BallColor 
		{ 
			get
			{
				return this.ballColor;
			}
			set
			{
				this.ballColor = value;

                this.UpdateMaterialColor();
			}
        }

        public uint RequiredBallCount 
		{ 
			get
			{
				return this.requiredBallCount;
			}
			set
			{
				this.requiredBallCount = value;

                this.UpdateLabelTextHandler();
			}
		}

        public uint CurrentBallCount
		{ 
			get
			{
				return this.currentBallCount;
			}
			set
			{
				var lastBallCount = this.currentBallCount;
				this.currentBallCount = value;

                this.UpdateLabelTextHandler();
                this.UpdateMaterialColor();
                
                // Only increases animate, so `Reset` to zero updates text and colour without
                // playing a tick mark.
                if (this.currentBallCount > lastBallCount)
                    this.UpdateTickMarkAnimator();
			}
        }

        public uint RemainedBallCount {
			get
			{
                // Checking `IsFull` first keeps the unsigned subtraction from wrapping: required 3
                // with current 5 gives 0, not a huge number.
                return this.IsFull
                       ? 0
                       : this.requiredBallCount - this.currentBallCount;
			}
		}

		public bool IsFull
		{
			get
			{
                return this.currentBallCount >= this.requiredBallCount;
			}
		}

		[Verb]
        public void Fill()
		{
			if (this.IsFull)
				return;

			// Goes through the property setter so label, material and tick mark refresh, and
			// `IsFull` caps the count at `RequiredBallCount`.
			this.CurrentBallCount++;
		}

		/// <summary>
		/// Fills one ball when the collected ball has this tank's colour; other colours are ignored.
		/// </summary>
		public void TryFillBall(BallColorUtils.BallColor ballColor)
		{
			if (ballColor == this.ballColor)
				this.Fill();
		}

		[Verb]
		public void Reset()
		{
			this.CurrentBallCount = 0;
		}

		private void UpdateMaterialColor()
		{
			this.MaterialBallColorHandler.BallColor = this.ballColor;
		}

		private void UpdateText()
		{
            this.LabelTextFader.LabelTextValue = this.IsFull ? "OK" : this.RemainedBallCount.ToString();
        }

        private void UpdateLabelTextHandler()
		{
			// For an unsigned count this is true only at exactly zero remaining.
			this.LabelTextFader.IgnoreFaderIfEnabled = this.RemainedBallCount <= 0;
			this.LabelTextFader.LabelTextValue = this.RemainedBallCount.ToString();
		}

		private void UpdateTickMarkAnimator()
		{
			if (this.IsFull)
			{
				// Rewinds the fade-in to its start and plays it forward, so it replays each time
				// the tank becomes full again.
				this.TickMarkFadeInAnimatorHandler.AnimatorParam.Ratio = 0f;
				this.TickMarkFadeInAnimatorHandler.AnimatorParam.Reversed = false;
				this.TickMarkFadeInAnimatorHandler.PlayAnimations();
			}
			else
			{
				this.TickMarkFadeOutAnimatorHandler.PlayAnimations();
			}
		}
	}
}
