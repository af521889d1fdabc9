/*
 * Holds the tuning values for board darkening, radial fades, tile selection, hints, powerup
 * explosions and permanent waves. They are properties that can be set from outside but read only
 * inside the class. The Category attributes from System.ComponentModel group them under the string
 * constants below when they are shown in a property grid.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Game.BoardEffects
{
    public partial class BoardEffectManager
    {
        /// <summary>
        /// These are the category names shared by the attributes below; renaming one regroups every
        /// property that uses it.
        /// </summary>
        private const string skillUseProperties = "Skill usage";
        private const string tileSelectionProperties = "Tile selection";
        private const string tileHintProperties = "Hints";
        private const string powerupProperties = "Powerups";
        private const string permanentWaveProperties = "Permanent waves";

        [Category(permanentWaveProperties)]
        public bool UsePermanentWaves { private get; set; }
        
        [Category(permanentWaveProperties)]
        public float PermanentWaveFrequency { private get; set; }

        [Category(permanentWaveProperties)]
        public float PermanentWaveAmplitude { private get; set; }

        [Category(permanentWaveProperties)]
        public float PermanentWaveDistanceDelay { private get; set; }
        
        /// <summary>
        /// The radial in and out lengths also time tile darkening. DarkenTiles() uses the in
        /// length, and UndarkenTiles overrides the board's undarken time with the out length when
        /// the two differ.
        /// </summary>
        public float RadialBoardDarkenInTransitionLength { private get; set; }
        
        public float RadialDarkenOutTransitionLength { private get; set; }
        
        public float RadialErosionTarget { private get; set; }

        /// <summary>
        /// Used by DarkenRadialWithOpacity, and as the radial opacity at level end when the ending
        /// sequence brings none of its own.
        /// </summary>
        public float RadialOpacityTarget { private get; set; }

        /// <summary>
        /// Also used by AddExplosionEffect, DarkenBackground and the end-of-level transition,
        /// together with SkillDarkenMaxBackgroundFade.
        /// </summary>
        [Category(skillUseProperties)]
        public float SkillBoardDarkenInTransitionLength { private get; set; }

        [Category(skillUseProperties)]
        public float SkillDarkenOutTransitionLength { private get; set; }

        /// <summary>
        /// Fade target for board tiles, used by DarkenTiles and by the end-of-level darkening.
        /// </summary>
        [Category(skillUseProperties)]
        public float SkillTileDarkenFadeTarget { private get; set; }

        [Category(skillUseProperties)]
        public float SkillDarkenMaxBackgroundFade { private get; set; }
        
        [Category(skillUseProperties)]
        public float SkillTileHighlightTransitionInTime { private get; set; }

        [Category(skillUseProperties)]
        public float SkillTileHighlightTransitionOutTime { private get; set; }

        /// <summary>
        /// HighlightDarkenable sets this on each highlighted tile or attachment, together with the
        /// two highlight times above.
        /// </summary>
        [Category(skillUseProperties)]
        public float SkillTileHighlightFadeTarget { private get; set; }

        public float LevelEdgeFadeTarget { private get; set; }
        
        /// <summary>
        /// When false, SelectTile only darkens tiles and leaves selectionWave untouched.
        /// </summary>
        [Category(tileSelectionProperties)]
        public bool TileSelectEnabled { private get; set; }
        
        [Category(tileSelectionProperties)]
        public float TileSelectFadeTarget { private get; set; }

        /// <summary>
        /// ResetTile copies this into a tile's TransitionTime.
        /// </summary>
        [Category(tileSelectionProperties)]
        public float TileSelectTransitionTime { private get; set; }

        [Category(tileSelectionProperties)]
        public float TileDeselectTransitionTime { private get; set; }

        [Category(tileSelectionProperties)]
        public BoardWaveEffector.MovementTypes TileSelectWaveMovementType { private get; set; }

        [Category(tileSelectionProperties)]
        public bool TileSelectWaveStayAtMax { private get; set; }

        [Category(tileSelectionProperties)]
        public float TileSelectWaveFrequency { private get; set; }

        [Category(tileSelectionProperties)]
        public float TileSelectWaveAmplitude { private get; set; }

        [Category(tileSelectionProperties)]
        public float TileSelectDistanceDelay { private get; set; }

        [Category(tileSelectionProperties)]
        public float TileSelectWaveRampUpTime { private get; set; }

        [Category(tileSelectionProperties)]
        public float TileSelectWaveRampDownTime { private get; set; }

        [Category(tileSelectionProperties)]
        public float TileSelectShowDelay { private get; set; }

        [Category(tileSelectionProperties)]
        public float TileSelectHideDelay { private get; set; }

        [Category(tileHintProperties)]
        public float HintShowDelay { private get; set; }

        [Category(tileHintProperties)]
        public float HintHideDelay { private get; set; }
        
        [Category(tileHintProperties)]
        public float HintFadeTarget { private get; set; }

        /// <summary>
        /// How long the board takes to darken when a hint is shown.
        /// </summary>
        [Category(tileHintProperties)]
        public float HintShowTransitionTime { private get; set; }

        /// <summary>
        /// HideHint passes this, together with HintHideDelay, to its private overload.
        /// </summary>
        [Category(tileHintProperties)]
        public float HintHideTransitionTime { private get; set; }
        
        [Category(tileHintProperties)]
        public BoardWaveEffector.MovementTypes HintWaveMovementType { private get; set; }
        
        [Category(tileHintProperties)]
        public bool HintWaveStayAtMax { private get; set; }

        [Category(tileHintProperties)]
        public float HintWaveFrequency { private get; set; }

        [Category(tileHintProperties)]
        public float HintWaveAmplitude { private get; set; }

        [Category(tileHintProperties)]
        public float HintDistanceDelay { private get; set; }

        [Category(tileHintProperties)]
        public float HintWaveRampUpTime { private get; set; }

        [Category(tileHintProperties)]
        public float HintWaveRampDownTime { private get; set; }

        [Category(powerupProperties)]
        public float PowerupExplosionEffectBlend { private get; set; }

        /// <summary>
        /// The powerup explosion values below are copied into a new BoardWaveEffect on each
        /// AddExplosionEffect call, so a change affects only explosions started afterwards.
        /// </summary>
        [Category(powerupProperties)]
        public float PowerupExplosionWaveFrequency { private get; set; }

        [Category(powerupProperties)]
        public float PowerupExplosionWaveAmplitude { private get; set; }

        [Category(powerupProperties)]
        public float PowerupExplosionWaveDistanceDelay { private get; set; }

        [Category(powerupProperties)]
        public bool PowerupExplosionWaveStayAtMax { private get; set; }

        [Category(powerupProperties)]
        public float PowerupExplosionWaveRampUpTime { private get; set; }

        [Category(powerupProperties)]
        public float PowerupExplosionWaveRampDownTime { private get; set; }

        [Category(powerupProperties)]
        public float PowerupExplosionWaveLength { private get; set; }

        [Category(powerupProperties)]
        public BoardWaveEffector.MovementTypes PowerupExplosionWaveMovementType { private get; set; }
        
        [Category(powerupProperties)]
        public float PowerupExplosionWaveFalloffDistance { private get; set; }
    }
}
