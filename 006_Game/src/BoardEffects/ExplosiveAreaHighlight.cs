/*
 * Steps a highlight fade value toward a target on each update and copies it into OpacityTarget,
 * but only while a tile is held. Elapsed time builds up from frame deltas, and Floater.Towards
 * eases linearly over ExplosionHighlightShowTime. Its start callback stores the tile, and its
 * finish callback clears it, which stops further stepping.
 */
using System;
using System.Collections.Generic;
using Game.Scripts;
using Game.Utils.Transitioning;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;

namespace Game.BoardEffects
{
    public class ExplosiveAreaHighlight : Component
    {
        public float ExplosionHighlightShowTime { get; set; }
        public float ExplosionHighlightHideTime { get; set; }

        public List<GameObject> ExplosionAreaHighlight { get; set; }

        public float OpacityTarget { get; set; }

        private bool isExplosionHighlightAnimating = false;
        private List<SpriteComponent> areaHighlightSprites = null;
        private float currentFadeValue;
        private float currentFadeTarget;
        private float currentFadeTime;
        private Tile tile;

        public override void OnStart()
        {
            base.OnStart();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // With no tile held, the fade is idle and the elapsed time does not advance.
            if (tile == null)
            {
                return;
            }

            currentFadeTime += Time.DeltaTime;

            // The start callback captures the current tile, and the finish callback sets it to
            // null.
            Action hasJustFinished = OnHighlightOver, isJustStarting = () => OnHighlightStart(tile);

            currentFadeValue = Floater.Towards(
                currentFadeValue, 
                currentFadeTarget, 
                ExplosionHighlightShowTime, 
                currentFadeTime, 
                isJustStarting, 
                hasJustFinished, 
                Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone);

            // Exposes the stepped value for other code to read.
            OpacityTarget = currentFadeValue;
        }

        private void OnHighlightOver()
        {
            tile = null;
        }

        private void OnHighlightStart(Tile tile)
        {
            this.tile = tile;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
