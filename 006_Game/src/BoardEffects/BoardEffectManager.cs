using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game.BoardEffects;
using Game.LevelEnd;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using Vector4 = System.Numerics.Vector4;

namespace Game.BoardEffects
{
    public partial class BoardEffectManager : Component
    {
        private GameLogic gameLogic;
        private EventManager eventManager;
        private BoardFader boardFader;
        private RadialFader radialFader;
        private TileHighlightManager tileHighlightManager;
        private TileMovementEffect tileMovementEffect;
        private BoardWaveController boardWaveController;
        /// <summary>
        /// The wave that keeps moving the board's tiles, if the level has one; it restarts them from
        /// the level's PermanentWaveReset.
        /// </summary>
        private BoardWaveEffector permanentWave;
        private Game.DataTables.LevelData currentLevelSO;
        private readonly List<Tile> tilesThatNeedToHighlight = new List<Tile>();
        private readonly List<Tile> allAffectedTiles = new List<Tile>();
        /// <summary>
        /// The tiles that HideHintInstantly undarkens and then clears.
        /// </summary>
        private List<IDarkenable> hintHighlightedTiles;
        private List<Tile> selectionTiles;
        private BoardWaveEffector selectionWave;
        private BoardWaveEffector hintWave;
        /// <summary>
        /// Set whenever an explosion effect is added.
        /// </summary>
        private bool explosionEnabled;
        private bool skillEffectRunning;

        /// <summary>
        /// False while a skill effect runs on the board.
        /// </summary>
        public bool AreBoardEffectsComplete => !skillEffectRunning;

        /// <summary>
        /// The width of a board cell, a tile's diameter: distances in cells are measured by it.
        /// </summary>
        public float BoardCellSize => 2 * Constants.defaultTileRadius;

        /// <summary>
        /// Darkens the whole board for the screen that follows the level.
        /// </summary>
        private void BeginScreenTransition()
        {
            boardFader.DarkenBoard(SkillBoardDarkenInTransitionLength, SkillDarkenMaxBackgroundFade, SkillTileDarkenFadeTarget);
        }

        /// <summary>
        /// Starts a board effect of the type on the board effects' object, on the level's behalf.
        /// </summary>
        public T SpawnGeneratedByLevel<T>() where T : Component
        {
            return GameObject.AddComponent<T>();
        }

        /// <summary>
        /// Stops the effect (removes it from its object) once the duration has passed.
        /// </summary>
        public void AddDurationEffect<T>(T effect, Time duration) where T : Component
        {
            new Operation(() => { }).AppendWait(duration).Append(() => effect.GameObject?.RemoveComponent(effect)).Execute(this);
        }
    }
}
