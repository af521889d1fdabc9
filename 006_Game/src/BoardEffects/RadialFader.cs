/*
 * Fades a radial background overlay in and out by tweening one of two material parameters: its
 * opacity or its erosion factor. OnStart looks up the parameters on the MaterialComponent of
 * BackgroundRadialFade, so that object must be assigned before then. Each Darken or Restore call
 * starts a linear tween and records in erosionDarkening which parameter it drives. OnUpdate then
 * copies the tween's current value into that parameter each frame and drops the tween once it
 * reaches its target. Only one tween is tracked at a time, and the darken target is stored so a
 * later restore can snap to it.
 */
using Game.Scripts;
using System.Runtime.CompilerServices;
using Game.Utils.Transitioning;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Easing;

namespace Game.BoardEffects
{
    /// <summary>
    /// This class changes the radial fader's parameters over time.
    /// To lighten the UI on the battle when the user is thinking and to give focus to the inspected objects (e.g.: tile pile highlight.
    /// </summary>
    class RadialFader : Component, IFastAccess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            base.OnCreate();
        }

        /// <summary>
        /// Read by InitRadialFading during OnStart, so it has to be set before the component
        /// starts.
        /// </summary>
        public GameObject BackgroundRadialFade
        {
            private get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Target of the last Darken call, used by the two Restore methods as the value to snap a
        /// running tween to; opacity and erosion modes share it.
        /// </summary>
        float backgroundFadeTarget;

        public float BaseErosionFactor
        {
            private get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public float BaseOpacity
        {
            private get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public float BaseSoftness
        {
            private get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Sets the radial's opacity at once.
        /// </summary>
        public float Opacity
        {
            // Writes the parameter directly, bypassing any tween; before OnStart, or without a
            // MaterialComponent, the parameter is null and the call does nothing. A tween still
            // running will overwrite this value on its next OnUpdate.
            set { radialOpacity?.SetValue(value); }
        }
        #region Backgorund fading

        /// <summary>The transitioning value controlling the target's erosion, or null if there's no transition in progress.</summary>
        Floater radialFading;

        //Erosion
        IMaterialParameter radialErosionFactor;
        IMaterialParameter radialSoftness;
        IMaterialParameter radialOpacity;

        const string kErosionFactorParameterName = "ErosionFactor";
        const string kSoftnessParameterName = "Softness";
        const string kOpacityParameterName = "Opacity";

        #endregion

        /// <summary>
        /// Selects which parameter OnUpdate writes the tween value into: true for the erosion
        /// factor, false for opacity.
        /// </summary>
        bool erosionDarkening = false;

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            base.OnStart();

            InitRadialFading();
        }

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitRadialFading()
        {
            // The parameters are uploaded before they are looked up; if the object has no
            // MaterialComponent, all three parameter fields stay null.
            MaterialComponent radialMaterialAspect = BackgroundRadialFade.GetComponent<MaterialComponent>();

            if (radialMaterialAspect != null)
            {
                radialMaterialAspect.Material?.UploadParameters();
                radialErosionFactor = radialMaterialAspect.GetMaterialParameter(kErosionFactorParameterName);
                radialSoftness = radialMaterialAspect.GetMaterialParameter(kSoftnessParameterName);
                radialOpacity = radialMaterialAspect.GetMaterialParameter(kOpacityParameterName);
            }

        }


        //Darkens a radial image with opacity
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DarkenRadialWithOpacity(float transitionTime, float backgroundFadeTarget)
        {
            // Example: DarkenRadialWithOpacity(0.5, 0.3) tweens opacity linearly to 0.3 over half
            // a second and remembers 0.3 for RestoreRadialWithOpacity.
            this.backgroundFadeTarget = backgroundFadeTarget;
            erosionDarkening = false;

            if (radialFading != null)
            {
                // A tween already in flight is snapped to BaseOpacity and then replaced by the new
                // tween, which is the one OnUpdate follows from here on.
                radialFading.Current = BaseOpacity;
            }
            radialFading = MaterialInterpolation.TweenParameter(
                                        radialOpacity,
                                        backgroundFadeTarget,
                                        Ixtarex.Engine.Time.FromSeconds(transitionTime),
                                        Linear.EaseNone);
        }

        //Restores a radial image with opacity
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RestoreRadialWithOpacity(float transitionLength)
        {
            erosionDarkening = false;

            if (radialFading != null)
            {
                // Snaps the replaced tween to the value the last darken aimed at, then starts a
                // new tween back to BaseOpacity.
                radialFading.Current = backgroundFadeTarget;
            }
            radialFading = MaterialInterpolation.TweenParameter(
                                        radialOpacity,
                                        BaseOpacity,
                                        Ixtarex.Engine.Time.FromSeconds(transitionLength),
                                        Linear.EaseNone);
        }



        //Darkens a radial image with erosion 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DarkenRadialWithErosion(float transitionTime, float backgroundFadeTarget)
        {
            this.backgroundFadeTarget = backgroundFadeTarget;
            erosionDarkening = true;

            if (radialFading != null)
            {
                // In erosion mode the replaced tween is snapped to zero, not to a base value,
                // before the new tween toward backgroundFadeTarget takes over.
                radialFading.Current = 0;
            }
            radialFading = MaterialInterpolation.TweenParameter(radialErosionFactor, backgroundFadeTarget,
                                                                            Ixtarex.Engine.Time.FromSeconds(transitionTime),
                                                                            Linear.EaseNone);
        }

        //Restores a radial image with erosion
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RestoreRadialWithErosion(float transitionLength)
        {
            erosionDarkening = true;

            if (radialFading != null)
            {
                radialFading.Current = backgroundFadeTarget;
            }
            // Tweens the erosion factor back to BaseErosionFactor; the value stored by the last
            // darken is used only to snap a running tween.
            radialFading = MaterialInterpolation.TweenParameter(radialErosionFactor, BaseErosionFactor,
                                                                            Ixtarex.Engine.Time.FromSeconds(transitionLength),
                                                                            Linear.EaseNone);
        }

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
            if (radialFading != null)
            {
                if (erosionDarkening)
                {                    
                    // The tween value goes to only one parameter; the other one keeps whatever it
                    // last held.
                    radialErosionFactor.SetValue(radialFading.CurrentValue);
                }
                else
                {                    
                    radialOpacity.SetValue(radialFading.CurrentValue);
                }

                if (radialFading.TargetReached)
                {
                    // Clearing the reference ends the per-frame writes, so the parameter keeps the
                    // final value.
                    radialFading = null;
                }
            }
        }
    }
}
