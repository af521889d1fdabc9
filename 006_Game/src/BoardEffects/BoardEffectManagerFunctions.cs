/*
 * Keeps the permanent wave's set of affected tiles in step with tiles entering and leaving the
 * board, and exposes calls that start wave and explosion effects and switch skill darkening on
 * level objects. OnTileAdded and OnTileCollected adjust the permanent wave. The public methods
 * pass effects to the BoardWaveController and BoardFader, and toggle darkening on the
 * ISkillUseDarkener instances among the level's containers and pair slots.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Game.BoardEffects;
using Game.LevelEnd;
using Game.Scripts.Events;
using Game.Scripts;
using Game.Scripts.TapLogic;

namespace Game.BoardEffects
{
    public partial class BoardEffectManager
    {
        #region External Callbacks
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTileAdded(Tile newTile)
        {
            void AddToPermanentWave(BoardWaveEffector permanentWave)
            {
                if (permanentWave == null) return;
                
                // A tile landing in an exploding cell that the wave already moves is skipped, so
                // it is not registered twice. Any other new tile starts moving with the wave,
                // restarting from the level's PermanentWaveReset.
                if (newTile.Cell != null && newTile.Cell.State == CellState.Exploding && permanentWave.IsEffected(newTile)) return;
                
                permanentWave.AddWaveEffectsOn(new[] { newTile }, currentLevelSO.PermanentWaveReset);
            }

            AddToPermanentWave(permanentWave);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTileCollected(Tile tile, bool replaced)
        {
            // The tile is removed from the permanent wave only when it is collected without a
            // replacement; a replaced tile keeps its wave effect.
            if (permanentWave != null && !replaced && permanentWave.IsEffected(tile))
                permanentWave.RemoveWaveEffectsFromTile(tile);
        }
        
        #endregion

        #region Public API

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddBoardWaveEffect(Vector3 originPosition, BoardWaveEffect effect)
        {
            // The given position overwrites whatever origin the caller set on the effect.
            effect.Origin = originPosition;
            boardWaveController.AddWaveEffect(effect);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddExplosionEffect(Vector3 worldPosition, float forceMultiplier)
        {
            explosionEnabled = true;
            BoardWaveEffect explosionEffect = new BoardWaveEffect()
            {
                Origin = worldPosition,
                RampUpTime = PowerupExplosionWaveRampUpTime,
                RampDownTime = PowerupExplosionWaveRampDownTime,
                FalloffDistance = PowerupExplosionWaveFalloffDistance,
                DistanceDelay = PowerupExplosionWaveDistanceDelay,
                Amplutide = PowerupExplosionWaveAmplitude,
                Frequency = PowerupExplosionWaveFrequency,
                ExplosionWaveLength = PowerupExplosionWaveLength,
                
                MovementType = PowerupExplosionWaveMovementType,
                StayAtMax = PowerupExplosionWaveStayAtMax,
            };                    
            
            boardWaveController.AddWaveEffect(explosionEffect);
            // Besides adding the wave, the background darkens using the skill-use transition
            // length and maximum background fade.
            boardFader.DarkenBackground(SkillBoardDarkenInTransitionLength, SkillDarkenMaxBackgroundFade);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DarkenLevelObjects()
        {
            // Pair slots are cast to BoardEffectContainer, so a non-null slot of another type
            // throws. Null slots are dropped before the loop, and only containers that implement
            // ISkillUseDarkener are touched.
            foreach (BoardEffectContainer boardEffectContainer in gameLogic.Level.BoardEffectContainers.Concat(gameLogic.Level.PairSlots.Cast<BoardEffectContainer>().Where(container => container != null)))
            {
                if (typeof(ISkillUseDarkener).IsAssignableFrom(boardEffectContainer.GetType()))
                {
                    ((ISkillUseDarkener)boardEffectContainer).EnableSkillDarken();
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RestoreLevelObjects()
        {
            foreach (BoardEffectContainer boardEffectContainer in gameLogic.Level.BoardEffectContainers.Concat(gameLogic.Level.PairSlots.Cast<BoardEffectContainer>().Where(container => container != null)))
            {
                if (typeof(ISkillUseDarkener).IsAssignableFrom(boardEffectContainer.GetType()))
                {
                    ((ISkillUseDarkener)boardEffectContainer).DisableSkillDarken();
                }
            }
        }
        #endregion
    }
}
