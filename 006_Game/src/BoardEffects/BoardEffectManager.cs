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
