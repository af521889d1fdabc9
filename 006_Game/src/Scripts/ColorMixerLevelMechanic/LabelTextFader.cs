/*
 * Fades a label's alpha toward a target once per update. FadeIn and FadeOut set the direction and
 * the target. Each update moves the alpha by speed times frame time until the alpha reaches or
 * passes the target; the alpha then snaps to the target and the state returns to Idle.
 * UpdateTargetFadeAlpha starts a fade-in when the trigger value names the repainter's colour, the
 * mix colour, or "Field". Any other trigger value leaves the state unchanged. That method reads a
 * ColorMixer and a Repainter from the parent object.
 */
using System;
using System.Linq;
using Game.Labels;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    [Component("Scripts/LabelTextFader", false)]
    public class LabelTextFader : Component, IFastAccess
    {
        #region Attributes

        public LabelText LabelText { private get; set; }

        [Range(byte.MinValue, byte.MaxValue)] public byte LabelTextFadeInAlpha { private get; set; } = byte.MaxValue;
        [Range(byte.MinValue, byte.MaxValue)] public byte LabelTextFadeOutAlpha { private get; set; } = byte.MinValue;
        public float LabelTextFadeSpeed { private get; set; }
        public string LabelTextFadeTriggerValue { private get; set; }
        public string LabelTextValue { private get; set; }

        /// <summary>
        /// When set, a fade ends at once: the label takes the target alpha on the next update.
        /// </summary>
        public bool IgnoreFaderIfEnabled { private get; set; }

        private byte targetFadeAlpha;

        public enum FadeState { Idle, FadeIn, FadeOut }

        #endregion

        #region Properties

        [System.ComponentModel.Browsable(true)]
        public FadeState CurrentFadeState { get; private set; }

        private byte CurrentFadeAlpha
            => LabelText.Alpha;

        private byte TargetFadeAlpha
        {
            set => targetFadeAlpha = value;
        }

        /// <summary>
        /// The cast truncates. At speed 100 and a 0.016 s frame, 1.6 becomes 1. Any product below 1
        /// gives 0, and the alpha does not move on that frame.
        /// </summary>
        private byte FadeValue
            => (byte)(LabelTextFadeSpeed * Time.DeltaTime.ToSeconds());

        #endregion

        #region Methods

        [Exposed, Verb]
        public void FadeIn()
        {
            CurrentFadeState = FadeState.FadeIn;
            TargetFadeAlpha = LabelTextFadeInAlpha;
        }

        [Exposed, Verb]
        public void FadeOut()
        {
            CurrentFadeState = FadeState.FadeOut;
            TargetFadeAlpha = LabelTextFadeOutAlpha;
        }

        [Exposed]
        public void UpdateTargetFadeAlpha()
        {
            var colorMixer = GameObject.Parent.GetComponent<ColorMixer>();
            var repainter = GameObject.Parent.GetComponent<Repainter>();

            // The trigger value is compared with the enum name that ToString returns, so it must
            // match the colour's name exactly.
            if (LabelTextFadeTriggerValue == repainter.BallColor.ToString())
            {
                FadeIn();
            }
            else if (LabelTextFadeTriggerValue == colorMixer.Data.MixBallColor.ToString())
            {
                FadeIn();
            }
            else if (LabelTextFadeTriggerValue == "Field")
            {
                FadeIn();
            }
        }

        public override void OnUpdate()
        {
            switch (CurrentFadeState)
            {
                case FadeState.FadeIn:
                case FadeState.FadeOut:
                    UpdateLabelTextAlpha();
                    break;
            }
        }

        private void UpdateLabelTextAlpha()
        {
            bool fadeStateFinished;

            // A fade-in finishes once the alpha is at or above the target, and a fade-out once it
            // is at or below it.
            if (CurrentFadeState == FadeState.FadeIn)
                fadeStateFinished = CurrentFadeAlpha >= targetFadeAlpha;
            else
                fadeStateFinished = CurrentFadeAlpha <= targetFadeAlpha;

            if (fadeStateFinished || IgnoreFaderIfEnabled)
            {
                // Snapping removes overshoot. Fading in to 200 from 198 with a step of 5 gives
                // 203; the next update sees 203 >= 200 and sets 200.
                LabelText.Alpha = targetFadeAlpha;

                // Reset current fade state
                CurrentFadeState = FadeState.Idle;
            }
            else
            {
                int fadeDirection = (CurrentFadeState == FadeState.FadeIn) ? 1 : -1;

                int nextAlpha = CurrentFadeAlpha + fadeDirection * FadeValue;
                // The clamp keeps the byte cast in range. Fading out from 3 with a step of 5 gives
                // -2, which is stored as 0.
                LabelText.Alpha = (byte)Math.Max(0, Math.Min(255, nextAlpha));
            }
        }

        #endregion
    }
}
