/*
 * Fades a tile's highlight mesh in and out by writing a fade value between 0 and 1 to shader
 * parameter 0 of its material on each update. Init must run first to find the highlight object,
 * and OnStart calls it. LightUp and BackToNormal only set a target, a transition time and an
 * optional start delay; LightUp can also set an automatic return. OnUpdate then moves the value
 * frame by frame toward the target. LightUp enables the mesh, and the mesh is disabled once the
 * value reaches 0 after BackToNormal.
 */
using System;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.BoardEffects
{
    [MakeFastAccess]
    public class TileLightUp : Component, IFastAccess
    {
        private MaterialComponent highlightMaterial;
        private GameObject highlightMeshObj;
        private bool isAnimating = false;
        private bool isLitUp = false;
        private float currentFadeValue = 0.0f;
        private float currentFadeTarget;
        private float currentFadeTransitionTime;

        private bool autoReset;
        private float stayLitUpTimer;
        private float stayLitUpTime;
        private float autoResetTransitionTime;

        private float initialDelay;
        private float initialDelayTimer;

        protected override void OnCreate()
        {
        }

        public override void OnStart()
        {
            Init();
        }

        public void Init()
        {
            // Takes the first object whose material is named "highlight"; First throws
            // InvalidOperationException when there is none. The mesh starts hidden.
            highlightMeshObj = GameObject.GetAllObjects()
                .Where(x => x.GetComponent<MaterialComponent>() != null)
                .Where(x => x.GetComponent<MaterialComponent>().Material.Name == "highlight")
                .First();
            highlightMaterial = highlightMeshObj.GetComponent<MaterialComponent>();
            highlightMeshObj.Enabled = false;
        }

        /// <summary>
        /// Each call replaces any fade, delay or auto-reset in progress, and the fade continues
        /// from the current value rather than from 0.
        /// </summary>
        public void LightUp(float transitionTime, float targetFade, bool autoReset = false, float stayLitUp = 0.0f, float resetTransitionTime = 0.0f, float initialDelay = 0.0f)
        {
            isAnimating = true;
            isLitUp = true;

            currentFadeTarget = targetFade;
            currentFadeTransitionTime = transitionTime;

            this.autoReset = autoReset;
            stayLitUpTimer = 0.0f;
            stayLitUpTime = stayLitUp;
            autoResetTransitionTime = resetTransitionTime;

            this.initialDelay = initialDelay;
            initialDelayTimer = 0.0f;

            highlightMeshObj.Enabled = true;
        }

        /// <summary>
        /// Cancels any pending auto-reset; the mesh stays enabled until the fade reaches 0.
        /// </summary>
        public void BackToNormal(float transitionTime, float initialDelay = 0.0f)
        {
            isAnimating = true;
            isLitUp = false;

            currentFadeTarget = 0.0f;
            currentFadeTransitionTime = transitionTime;

            autoReset = false;
            stayLitUpTimer = 0.0f;
            stayLitUpTime = 0.0f;
            autoResetTransitionTime = 0.0f;

            this.initialDelay = initialDelay;
            initialDelayTimer = 0.0f;
        }

        /// <summary>
        /// Lights the tile up at once, or takes it back to normal at once.
        /// </summary>
        public bool LightedUp
        {
            set
            {
                if (value)
                    LightUp(0.0f, 1.0f);
                else
                    BackToNormal(0.0f);
            }
        }

        /// <summary>
        /// Tints the highlight (its shader's _Color).
        /// </summary>
        public void SetTileFadeColor(Color fadeTo)
        {
            highlightMaterial.AddShaderParam("_Color", fadeTo);
        }

        /// <summary>
        /// Darkens the highlight as a tile is darkened (its shader's _Color).
        /// </summary>
        public void DarkenTile()
        {
            highlightMaterial.AddShaderParam("_Color", Game.Scripts.ColorConstants.DarkerTileColor);
        }

        /// <summary>
        /// Takes the darkening off the highlight.
        /// </summary>
        public void ResetDarkening()
        {
            highlightMaterial.AddShaderParam("_Color", Game.Scripts.ColorConstants.White);
        }

        public override void OnUpdate()
        {
            float dt = Time.DeltaTime.GameObjectEquivalent(GameObject);

            // While a delay is pending, nothing else runs. The frame that completes the delay goes
            // on to fade in the same update.
            if (initialDelay > 0.0f)
            {
                initialDelayTimer += dt;
                if (initialDelayTimer >= initialDelay)
                {
                    initialDelay = 0.0f;
                }
                else
                {
                    return;
                }
            }

            // The stay timer counts alongside the fade-in, so stayLitUp includes the fade time.
            // For example, LightUp(0.5, 1, true, 2, 0.5) starts fading out 2 seconds after the
            // delay ends.
            if (isLitUp == true && autoReset == true)
            {
                stayLitUpTimer += dt;
                if (stayLitUpTimer >= stayLitUpTime)
                {
                    currentFadeTarget = 0.0f;
                    currentFadeTransitionTime = autoResetTransitionTime;

                    autoReset = false;
                    stayLitUpTimer = 0.0f;
                    stayLitUpTime = 0.0f;
                    autoResetTransitionTime = 0.0f;
                }
            }

            // Exact equality; the Math.Max and Math.Min clamps below land the value exactly on a
            // target of 0 or 1.
            if (currentFadeValue == currentFadeTarget)
            {
                if (isLitUp == false)
                {
                    highlightMeshObj.Enabled = false;
                }

                isAnimating = false;
            }
            else
            {
                // Each frame covers dt / transitionTime of the remaining distance, with a floor of
                // 0.01 so the tail keeps moving. From 0 to 1 over 0.5 with dt 0.05, the value goes
                // 0.1, 0.19, 0.271 and so on. A transition time of 0 makes the step infinite, so
                // the clamp reaches the end in one frame.
                float maxFadeDelta = Math.Max(Math.Abs(currentFadeTarget - currentFadeValue), 0.01f);
                float fadeStep = currentFadeTransitionTime == 0.0f ? float.PositiveInfinity : (maxFadeDelta * dt) / currentFadeTransitionTime;

                if (currentFadeValue > currentFadeTarget)
                {
                    currentFadeValue = Math.Max(currentFadeValue - fadeStep, 0.0f);
                }
                else
                {
                    currentFadeValue = Math.Min(currentFadeValue + fadeStep, 1.0f);
                }

                SetFade(currentFadeValue);
            }
        }

        public override void OnDeactivate()
        {
        }

        private void SetFade(float fade)
        {
            highlightMaterial.Material.SetShaderParameter(0, fade);
        }

    }
}
