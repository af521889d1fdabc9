using Ixtarex.Util;
using System.Collections.Generic;
using Ixtarex.Templates;
using System;
using Ixtarex.Aspects;
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
    [Component("Animation/Fade", false)]
    [KeepInHeadlessMode(false)]
    [Scriptable]
    public class FadeComponent : Component, IFastAccess
    {
        /// <summary>
        /// Targets filled by UpdateMaterials. The technique list is kept index-aligned with
        /// fadedMaterials, one entry per material.
        /// </summary>
        List<SpriteComponent> fadedSprites = new List<SpriteComponent>();
        List<MaterialComponent> fadedMaterials = new List<MaterialComponent>();
        List<float> fadedSpritesOriginalOpacity = new List<float>();
        List<float> fadedMaterialsOriginalOpacity = new List<float>();
        List<string> fadedMaterialsOriginalTechnique = new List<string>();

        // Fade var
        public bool InFade = false;
        private float fadeProgress = 1;
        private float fadeStartValue;
        private float fadeEndValue;
        private bool isResetting = false;

        /// <summary>
        /// latestFadeStart and latestFadeEnd hold the start and end of the latest fade. latestFadeEnd is also what StopPulse and an
        /// instant ResetFade reapply, and it sets the pulse fade rate.
        /// </summary>
        private float latestFadeStart;
        private float latestFadeEnd;

        // Pulse var
        public bool InPulse = false;
        private float pulseTotalProgress;
        private float pulseFreqProgress;
        private float blinkOffProgress;
        private bool isCurrentPulseHigh = false;
        private bool isPulse = false;
        private bool isInBlinkOff = false;

        // Pulse fade var
        public bool PulseInFade = false; // this is resetting from Value minValue to maxValue or vice versa
        private float pulseFadeProgress;
        private float pulseFadeStartValue;
        private float pulseFadeEndValue;
        public float PulseMinValue { set; private get; }
        public float PulseMaxValue { set; private get; }

        public event Action FadeEndedEvent;
        public event Action PulseBlinkEndedEvent;

        public override void OnStart()
        {
            base.OnStart();
        }

        public override void OnUpdate()
        {
            // Frame time in seconds: a 16 ms frame adds 0.016 to each counter below.
            float dt = Time.DeltaTime.ValueInMilliseconds * 0.001f;
            if (InFade)
            {
                fadeProgress += dt;

                // Fades, pulse fades and blink-off all count up to 100 in these units. fadeToStep
                // maps progress 50 to the halfway value.
                if (fadeProgress < 100)
                {
                    fadeToStep(isPulse);
                }
                else if (!isPulse)
                {
                    InFade = false;
                    isResetting = false;
                    FadeEndedEvent?.Invoke();
                }
            }

            if (InPulse)
            {
                if (!isInBlinkOff)
                {
                    // The frequency counter is frozen while in blink-off.
                    pulseFreqProgress += dt;
                }

                if (PulseInFade)
                {
                    pulseFadeProgress += dt;

                    if (pulseFadeProgress < 100)
                    {
                        // The rate scales with latestFadeEnd because t = 100 / latestFadeEnd. With latestFadeEnd 0.5, t is 200,
                        // so progress 50 gives 0.25 of the way. With latestFadeEnd 0 the fraction stays 0
                        // and the value holds at the start.
                        float t = 100.0f / latestFadeEnd;
                        float value = Mathf.Lerp(pulseFadeStartValue, pulseFadeEndValue, pulseFadeProgress / t);

                        foreach (SpriteComponent sprite in fadedSprites)
                        {
                            sprite.Opacity = value;
                        }
                        
                        foreach (var mat in fadedMaterials)
                        {
                            // Materials take the opacity through the first component of their
                            // _BlinkFade constant, not an opacity field.
                            mat.setVector4Constant("_BlinkFade", found => 
                            {
                                found.getStreamer().set(0, value);
                            });
                        }
                    }
                    else
                    {
                        PulseInFade = false;
                    }

                    // A new half-cycle starts only after the current fade is done and the counter
                    // has reached 100. Only the low-to-high turn restarts the counters and raises
                    // PulseBlinkEndedEvent, so it fires once per full cycle.
                    if (pulseFreqProgress >= 100 && PulseInFade == false)
                    {
                        PulseInFade = true;

                        if (isCurrentPulseHigh)
                        {
                            pulseFadeStartValue = PulseMaxValue;
                            pulseFadeEndValue = PulseMinValue;
                        }
                        else
                        {
                            pulseFadeStartValue = PulseMinValue;
                            pulseFadeEndValue = PulseMaxValue;
                            pulseFreqProgress = 0;
                            blinkOffProgress = 0.0f;
                            PulseBlinkEndedEvent?.Invoke();
                        }

                        pulseFadeProgress = 0;
                        // Flipped after the direction is chosen, so true means the fade just begun
                        // heads toward PulseMaxValue.
                        isCurrentPulseHigh = !isCurrentPulseHigh;
                    }
                }
                else if (isInBlinkOff == false)
                {
                    PulseInFade = true;

                    if (isCurrentPulseHigh)
                    {
                        pulseFadeStartValue = PulseMaxValue;
                        pulseFadeEndValue = PulseMinValue;
                    }
                    else
                    {
                        pulseFadeStartValue = PulseMinValue;
                        pulseFadeEndValue = PulseMaxValue;
                    }

                    pulseFadeProgress = 0;
                    isCurrentPulseHigh = !isCurrentPulseHigh;
                }
                else
                {
                    if (isCurrentPulseHigh == false)// if I'm in blinkOff then pulse is at lowest value so we can blinkOff in this case
                    {
                        blinkOffProgress += dt;

                        if (blinkOffProgress >= 100)
                        {
                            pulseFreqProgress = 0;
                            blinkOffProgress = 0.0f;
                            isInBlinkOff = false;
                        }
                    }
                    else
                    {
                        // Blink-off only waits while at the low value. When high, it ends at once,
                        // so the next update fades down first.
                        pulseFreqProgress = 0;
                        blinkOffProgress = 0.0f;
                        isInBlinkOff = false;
                    }
                }
            }
        }//end Update

        /// <summary>
        /// Rebuilds every target list from the game object hierarchy. Until this is called the
        /// lists are empty and fades or pulses change nothing. Clearing first keeps repeated calls
        /// from adding duplicates.
        /// </summary>
        [Verb]
        public void UpdateMaterials()
        {
            fadedSprites.Clear();
            fadedMaterials.Clear();
            fadedSpritesOriginalOpacity.Clear();
            fadedMaterialsOriginalOpacity.Clear();
            fadedMaterialsOriginalTechnique.Clear();

            RecursiveLookForFade(gameObject);

            for (int i = 0; i < fadedMaterials.Count; ++i)
            {
                fadedMaterialsOriginalTechnique.Add(fadedMaterials[i].Technique);
            }
        }

        /// <summary>
        /// Adds the sprites and materials of the object and of every object below it to the
        /// targets, each with the opacity it has now (a material without a _BlinkFade constant
        /// counts as opaque).
        /// </summary>
        private void RecursiveLookForFade(GameObject target)
        {
            foreach (SpriteComponent sprite in target.GetComponents<SpriteComponent>())
            {
                fadedSprites.Add(sprite);
                fadedSpritesOriginalOpacity.Add(sprite.Opacity);
            }

            foreach (MaterialComponent mat in target.GetComponents<MaterialComponent>())
            {
                float opacity = 1;
                mat.setVector4Constant("_BlinkFade", found =>
                {
                    opacity = found.Value.X;
                });
                fadedMaterials.Add(mat);
                fadedMaterialsOriginalOpacity.Add(opacity);
            }

            foreach (GameObject child in target.Children)
            {
                RecursiveLookForFade(child);
            }
        }

        /// <summary>
        /// Pulse mode holds the target latestFadeEnd instead of interpolating. A reset eases with SmoothLerp,
        /// and a normal fade is linear.
        /// </summary>
        private void fadeToStep(bool isPulse)
        {
            float value;
            if (isPulse)
            {
                value = latestFadeEnd;
            }
            else
            {
                float t = fadeProgress / 100.0f;
                if (isResetting)
                {
                    value = GameMath.SmoothLerp(latestFadeStart, latestFadeEnd, t);
                }
                else
                {
                    value = Mathf.Lerp(latestFadeStart, latestFadeEnd, t);
                }
            }

            foreach (SpriteComponent sprite in fadedSprites)
            {
                sprite.Opacity = value;
            }

            foreach (var mat in fadedMaterials)
            {
                mat.setVector4Constant("_BlinkFade", found =>
                {
                    found.getStreamer().set(0, value);
                });
            }
        }

        /// <summary>
        /// Starts from the previous target latestFadeEnd, not from the opacity on screen, so an interrupted
        /// fade restarts from the last target. isPulse and isResetting are left as they were.
        /// </summary>
        public void FadeTo(float opacity)
        {
            InFade = true;
            fadeProgress = 0;
            fadeStartValue = latestFadeEnd;
            fadeEndValue = opacity;

            latestFadeStart = fadeStartValue;
            latestFadeEnd = fadeEndValue;
        }

        public void FadeTo(float opacity, float duration, bool isPulse = false)
        {
            InFade = true;
            fadeProgress = 0;
            fadeStartValue = latestFadeEnd;
            fadeEndValue = opacity;

            latestFadeStart = fadeStartValue;
            latestFadeEnd = fadeEndValue;

            this.isPulse = isPulse;

            // Only the sign of duration is used: a zero or negative value also runs the
            // single-argument overload, which starts from the target just stored, so the fade jumps.
            if (duration <= 0)
                FadeTo(opacity);
        }

        [Verb]
        public void ResetFade()
        {
            InFade = true;
            isResetting = true;
            fadeProgress = 0;
            fadeStartValue = latestFadeEnd;

            float value;
            // The target is 100 when the lookup gives false, otherwise 0.
            if (!(bool)(gameObject.GetAttribute("isValueHidden") ?? true))
            {
                value = 100.0f;
            }
            else
            {
                value = 0;
            }
            fadeEndValue = value;
        }

        public void ResetFade(float duration)
        {
            // A zero or negative duration reapplies latestFadeEnd at once. A positive duration only selects
            // the animated reset, and its size is not read.
            if (duration <= 0)
            {
                foreach (SpriteComponent sprite in fadedSprites)
                {
                    sprite.Opacity = latestFadeEnd;
                }
                
                foreach (var mat in fadedMaterials)
                {
                    mat.setVector4Constant("_BlinkFade", found =>
                    {
                        found.getStreamer().set(0, latestFadeEnd);
                    });
                }
            }
            else
            {
                ResetFade();
            }
        }

        /// <summary>
        /// A duration of -1 is stored as 99999. speed only caps the frequency counter. The pulse
        /// starts low, so the first half-cycle fades from PulseMinValue to PulseMaxValue.
        /// </summary>
        public void Pulse(float speed, float duration = -1)
        {
            InPulse = true;
            isCurrentPulseHigh = false;
            pulseTotalProgress = duration == -1 ? 99999 : duration;
            PulseInFade = false;
            isInBlinkOff = false;
            blinkOffProgress = 0.0f;

            if (pulseFreqProgress > speed) pulseFreqProgress = speed;
        }

        /// <summary>
        /// Pulse fades overwrite opacity, so stopping reapplies latestFadeEnd to every sprite and material.
        /// </summary>
        public void StopPulse()
        {
            InPulse = false;
            isInBlinkOff = false;

            //reset the sprite opacity to last value because the PulseFade changes it
            float value = latestFadeEnd;
            
            foreach (SpriteComponent sprite in fadedSprites)
            {
                sprite.Opacity = value;
            }
            
            foreach (var mat in fadedMaterials)
            {
                mat.setVector4Constant("_BlinkFade", found =>
                {
                    found.getStreamer().set(0, value);
                });
            }
        }

        /// <summary>
        /// Order matters. Pulse resets the cycle state, StopPulse clears the flags and restores
        /// latestFadeEnd, and then blink-off and InPulse are set again. Starting high makes the first update
        /// end blink-off and fade down. offDuration 0.2 gives a blink-off count of 20.
        /// </summary>
        public void Blink(float speed, float duration = -1, float offDuration = 0.2f)
        {
            Pulse(speed, duration);

            StopPulse();
            blinkOffProgress = offDuration * 100.0f;
            isInBlinkOff = true;

            InPulse = true;
            isCurrentPulseHigh = true;
        }

        public void StopBlink()
        {
            StopPulse();
        }

        private void PulseBlinkStep()
        {
            // Uses the same rate as the pulse fade in OnUpdate, so latestFadeEnd 0.25 gives t = 400.
            float t = 100.0f / latestFadeEnd;
            float value = Mathf.Lerp(pulseFadeStartValue, pulseFadeEndValue, pulseFadeProgress / t);

            foreach (SpriteComponent sprite in fadedSprites)
            {
                sprite.Opacity = value;
            }

            foreach (MaterialComponent mat in fadedMaterials)
            {
                mat.setVector4Constant("_BlinkFade", found =>
                {
                    found.getStreamer().set(0, value);
                });
            }
        }//PulseBlinkStep

        /// <summary>
        /// Editor test verb. Each call adds another empty FadeEndedEvent handler.
        /// </summary>
        [Verb]
        public void TestFadeIn()
        {
            FadeTo(0.0f, 1.0f);

            FadeEndedEvent += () =>
            {
            };
        }

        [Verb]
        public void TestFadeOut()
        {
            FadeTo(1, 1);

            FadeEndedEvent += () =>
            {
            };
        }

        [Verb]
        public void TestFadeMid()
        {
            FadeTo(0.5f, 1);

            FadeEndedEvent += () =>
            {
            };
        }

        [Verb]
        public void Pulse()
        {
            Pulse(1.0f, 3.0f);

            PulseBlinkEndedEvent += () =>
            {
            };
        }

        [Verb]
        public void BlinkFade()
        {
            Blink(1.0f, 3.0f);

            PulseBlinkEndedEvent += () =>
            {
            };
        }

        /// <summary>
        /// After the first fade ends, sets a 0.5 to 1 range and starts a smooth reset from there.
        /// </summary>
        [Verb]
        public void testSmoothReset()
        {
            FadeTo(0.5f, 1);

            FadeEndedEvent += () =>
            {
                latestFadeStart = 0.5f;
                latestFadeEnd = 1;

                ResetFade();

                FadeEndedEvent += () =>
                {
                };
            };
        }
    }
}
