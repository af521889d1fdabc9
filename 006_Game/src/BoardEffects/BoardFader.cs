/*
 * Fades a board between a darkened and a neutral look by driving three values with eased Floater
 * transitions: a background material opacity, the tile opacity held by its Level, and the top
 * opacity of a level edge mesh. Each darken or restore call stops the running floater of its kind
 * and starts a new one from the current value, so a call made mid-fade turns around without a
 * jump. It also keeps a set of darkenable tiles, which is cleared on each tile darkening and
 * refilled from the level's wave effector every update.
 */
using System.Collections.Generic;
using Game.Components;
using Game.Scripts;
using Game.Utils.Transitioning;
using Ixtarex.Engine.UI.Diagnostics;
using Tile = Game.Scripts.Tile;
using Floater = Game.Utils.Transitioning.Floater;
using Ixtarex.Engine;
using Ixtarex;
using Game.Boosters;

namespace Game.BoardEffects
{
    public class BoardFader : Component
    {
        /// <summary>
        /// Must be set before any background fade, because those fades read and write the opacity
        /// parameter taken here.
        /// </summary>
        public GameObject BackgroundFade
        {
            set
            {
                // If the object has no MaterialComponent, the parameter is left null.
                backgroundFadeOpacityParameter = value.GetComponent<MaterialComponent>()?.GetMaterialParameter(kOpacityParameterName);
            }
        }

        private const string kOpacityParameterName = "Opacity";

        private Level level;

        private BoardEdgeFade boardEdgeFade;
        private LevelEdgeMeshGenerator lemg;
        private IMaterialParameter backgroundFadeOpacityParameter;

        /// <summary>
        /// A HashSet, so adding a tile twice keeps one entry; it holds only the tiles added since
        /// the last DarkenTiles.
        /// </summary>
        private readonly HashSet<IDarkenable> darkenedTiles = new HashSet<IDarkenable>();

        private float backgroundFadeTarget;
        private ITransitioning<float> backgroundFading;

        private ITransitioning<float> tileFading;
        private ITransitioning<float> levelEdgeFading;

        /// <summary>
        /// Gray level used by ResetTile; it is 0 until the first DarkenTiles call.
        /// </summary>
        private float tileFadeTarget;
        private float leveledgeFadeTarget;

        /// <summary>
        /// Length of the last tile darkening, which UndarkenTiles reuses when no override is set.
        /// </summary>
        private float tileTransitionTime;
        /// <summary>
        /// Null means no override is set.
        /// </summary>
        private float? undarkenTimeOverride;

        /// <summary>
        /// Set while a hint keeps the board darkened.
        /// </summary>
        public bool IsBoardDarkened { get; set; }

        /// <summary>
        /// The values of the fader that its floaters drive.
        /// </summary>
        private static class Field
        {
            /// <summary>
            /// Setters the floaters call on each step with the fader and the eased value, so one
            /// static delegate serves every fader instance.
            /// </summary>
            public static readonly System.Action<BoardFader, float> kBackgroundOpacity = (fader, value) => fader.backgroundFadeOpacityParameter.SetValue(value);
            public static readonly System.Action<BoardFader, float> kTileOpacity = (fader, value) => fader.level.TileOpacity = value;
            public static readonly System.Action<BoardFader, float> kLevelEdgeOpacity = (fader, value) => fader.lemg.OpacityTop = value;
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            // A new Level: its TileOpacity receives the tile fades, and its BoardWaveEffector
            // feeds OnUpdate.
            level = new Level();

            // Serves only as a gate: when it is null, the background darken and restore calls do
            // nothing.
            boardEdgeFade = GameObject.FindComponent<BoardEdgeFade>();
            // May be null. Without it the level-object fades leave the edge as it is.
            lemg = GameObject.FindComponent<LevelEdgeMeshGenerator>();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void OnStart()
        {
            base.OnStart();

            // A zero-length restore sets the tiles to opacity 1, the background to 0 and the edge
            // to 0 at once.
            RestoreBoard(0);
        }
        
        public override void OnStop()
        {
            base.OnStop();

            // The same zero-length restore, so a stopped fader leaves the board neutral.
            RestoreBoard(0);
        }

        public void RemoveDestroyedTile(IDarkenable tile)
        {
            darkenedTiles.Remove(tile);
        }

        public void ResetTile(IDarkenable tile)
        {
            // Gives the tile an equal gray from the last tile target: after DarkenTiles(t, 0.4), a
            // reset tile gets (0.4, 0.4, 0.4).
            tile.SetTileFadeColor(new Color(tileFadeTarget, tileFadeTarget, tileFadeTarget));
        }

        public void AddTileToCurrent(IDarkenable tile)
        {
            darkenedTiles.Add(tile);
        }

        //Start transitions
        public void DarkenBoard(
            float transitionTime, 
            float backgroundFadeTarget, 
            float tileFadeTarget)
        {
            // The level edge is not darkened here; DarkenLevelObjects does that separately.
            DarkenTiles(transitionTime, tileFadeTarget);
            DarkenBackground(transitionTime, backgroundFadeTarget);
        }

        public void DarkenBackground(float transitionTime, float backgroundFadeTarget)
        {
            if(boardEdgeFade == null)
            {
                return;
            }

            this.backgroundFadeTarget = backgroundFadeTarget;
            (backgroundFading as Floater)?.Stop();
            // Starts from the parameter's present value, so a reversal mid-fade continues
            // smoothly.
            backgroundFading = Floater.ToValue(backgroundFadeOpacityParameter.GetFloat(), backgroundFadeTarget, transitionTime)
                .Target(this, Field.kBackgroundOpacity)
                .Easing(Api.Animations.PlayInCurve);
        }

        public void DarkenTiles(float transitionTime, float tileFadeTarget)
        {
            this.tileFadeTarget = tileFadeTarget;
            // Kept for UndarkenTiles: DarkenTiles(0.3, 0.5) followed by UndarkenTiles() with no
            // override restores over 0.3.
            tileTransitionTime = transitionTime;
            (tileFading as Floater)?.Stop();
            tileFading = Floater.ToValue(level.TileOpacity, tileFadeTarget, transitionTime)
                          .Target(this, Field.kTileOpacity)
                          .Easing(Api.Animations.PlayInCurve);

            // Forgets earlier tiles; the set refills through AddTileToCurrent and OnUpdate.
            darkenedTiles.Clear();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // With no wave running, there is nothing to collect this frame.
            if(level.BoardWaveEffector == null)
            {
                return;
            }

            foreach (var tile in level.BoardWaveEffector.AffectedTiles)
            {
                // Tiles that are not IDarkenable are skipped.
                var convertedTile = tile as IDarkenable;
                if(convertedTile == null)
                {
                    continue;
                }

                darkenedTiles.Add(convertedTile);
            }
        }

        //Restore board to neutral state
        public void RestoreBoard(float transitionLength)
        {
            // Restores all three fades over the same length; the undarken override is not used
            // here.
            RestoreTiles(transitionLength);
            RestoreBackground(transitionLength);
            RestoreLevelObjects(transitionLength);
        }

        public void RestoreBackground(float transitionLength)
        {
            if(boardEdgeFade == null)
            {
                return;
            }

            (backgroundFading as Floater)?.Stop();
            backgroundFading = Floater.ToValue(backgroundFadeOpacityParameter.GetFloat(), 0f, transitionLength)
                                      .Target(this, Field.kBackgroundOpacity)
                                      .Easing(Api.Animations.PlayInCurve);
        }

        public void DarkenLevelObjects(float transitionLength)
        {
            if(lemg == null)
            {
                return;
            }

            // Darkening raises the edge's top opacity to the mesh's own maximum, and restoring
            // brings it back to 0.
            leveledgeFadeTarget = lemg.OpacityTopMax;
            (levelEdgeFading as Floater)?.Stop();
            levelEdgeFading = Floater.ToValue(lemg.OpacityTop, leveledgeFadeTarget, transitionLength)
                                          .Target(this, Field.kLevelEdgeOpacity)
                                          .Easing(Api.Animations.PlayInCurve);
        }

        public void RestoreLevelObjects(float transitionLength)
        {
            if(lemg == null)
            {
                return;
            }

            leveledgeFadeTarget = 0f;
            (levelEdgeFading as Floater)?.Stop();
            levelEdgeFading = Floater.ToValue(lemg.OpacityTop, leveledgeFadeTarget, transitionLength)
                                          .Target(this, Field.kLevelEdgeOpacity)
                                          .Easing(Api.Animations.PlayInCurve);
        }

        /// <summary>
        /// Undarkens the tiles over the overriding time, if one is set, else over the last darkening's.
        /// </summary>
        public void UndarkenTiles()
        {
            RestoreTiles(undarkenTimeOverride ?? tileTransitionTime);
        }

        /// <summary>
        /// Kept until ResetOverrideUndarkenTimeForBoard is called, and it affects only
        /// UndarkenTiles.
        /// </summary>
        public void OverrideUndarkenTimeForBoard(float transitionLength)
        {
            undarkenTimeOverride = transitionLength;
        }

        public void ResetOverrideUndarkenTimeForBoard()
        {
            undarkenTimeOverride = null;
        }

        /// <summary>
        /// Stops the running fades where they stand.
        /// </summary>
        public void StopAllFading()
        {
            // Fades that were never started are null, and the as/?. pattern skips them.
            foreach (var fading in new[] { backgroundFading, tileFading, levelEdgeFading })
                (fading as Floater)?.Stop();
        }

        public void RestoreTiles(float transitionLength)
        {
            (tileFading as Floater)?.Stop();
            // Fades to full opacity 1 but leaves tileFadeTarget as it was, so ResetTile still uses
            // the darkened value.
            tileFading = Floater.ToValue(level.TileOpacity, 1f, transitionLength)
                .Target(this, Field.kTileOpacity)
                .Easing(Api.Animations.PlayInCurve);
        }
    }
}
